/*
 * User control code-behind whose constructor only calls InitializeComponent to load the XAML.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Controlli
{
    public partial class MatriceGradiRischioView : UserControl
    {
        public MatriceGradiRischioView()
        {
            InitializeComponent();
        }
    }
}
