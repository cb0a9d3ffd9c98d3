/*
 * User control code-behind whose constructor loads the XAML layout and nothing more.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class TitoliStudioView : UserControl
    {
        public TitoliStudioView()
        {
            InitializeComponent();
        }
    }
}
