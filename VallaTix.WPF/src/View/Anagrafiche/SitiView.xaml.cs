/*
 * User control code-behind that only builds its content from XAML.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class SitiView : UserControl
    {
        public SitiView()
        {
            InitializeComponent();
        }
    }
}
