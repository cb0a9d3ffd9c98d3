/*
 * Constructor-only code-behind: InitializeComponent loads the control's XAML, and no other
 * behavior is defined here.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// Interaction logic for AttivitaCompetenzeView.xaml
    /// </summary>
    public partial class AttivitaCompetenzeView : UserControl
    {
        public AttivitaCompetenzeView()
        {
            InitializeComponent();
        }
    }
}
