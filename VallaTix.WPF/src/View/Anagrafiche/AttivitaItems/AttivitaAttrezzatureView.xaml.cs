/*
 * Builds this user control from its XAML through InitializeComponent and declares no other members
 * or handlers.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// Interaction logic for AttivitaAttrezzatureView.xaml
    /// </summary>
    public partial class AttivitaAttrezzatureView : UserControl
    {
        public AttivitaAttrezzatureView()
        {
            InitializeComponent();
        }
    }
}
