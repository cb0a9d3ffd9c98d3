/*
 * Code-behind whose constructor only loads the user control's XAML content.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class RischiView : UserControl
    {
        public RischiView()
        {
            InitializeComponent();
        }
    }
}
