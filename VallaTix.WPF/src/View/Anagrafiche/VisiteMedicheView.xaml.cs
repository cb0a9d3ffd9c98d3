/*
 * Code-behind for a user control whose content is all declared in XAML.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class VisiteMedicheView : UserControl
    {
        public VisiteMedicheView()
        {
            InitializeComponent();
        }
    }
}
