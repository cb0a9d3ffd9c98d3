/*
 * Builds the control's element tree from its XAML markup in the constructor and declares no
 * further logic.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// Interaction logic for AttivitaLuoghiLavoroView.xaml
    /// </summary>
    public partial class AttivitaLuoghiLavoroView : UserControl
    {
        public AttivitaLuoghiLavoroView()
        {
            InitializeComponent();
        }
    }
}
