/*
 * Only runs InitializeComponent, which loads this user control's markup; nothing else is declared
 * in this code-behind.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// Interaction logic for AttivitaCorsiView.xaml
    /// </summary>
    public partial class AttivitaCorsiView : UserControl
    {
        public AttivitaCorsiView()
        {
            InitializeComponent();
        }
    }
}
