/*
 * Code-behind with a single constructor, which loads the control's XAML through
 * InitializeComponent and does nothing else.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// Interaction logic for AttivitaMezziView.xaml
    /// </summary>
    public partial class AttivitaMezziView : UserControl
    {
        public AttivitaMezziView()
        {
            InitializeComponent();
        }
    }
}
