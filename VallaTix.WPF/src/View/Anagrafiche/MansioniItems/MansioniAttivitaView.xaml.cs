/*
 * Code-behind for a WPF user control. Its constructor only builds the control's content from the
 * XAML markup.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.MansioniItems
{
    /// <summary>
    /// Interaction logic for MansioniAttivitaView.xaml
    /// </summary>
    public partial class MansioniAttivitaView : UserControl
    {
        public MansioniAttivitaView()
        {
            InitializeComponent();
        }
    }
}
