/*
 * Code-behind that only builds the user control from its XAML markup by calling
 * InitializeComponent in the constructor.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// Interaction logic for AttivitaArgomentiView.xaml
    /// </summary>
    public partial class AttivitaArgomentiView : UserControl
    {
        public AttivitaArgomentiView()
        {
            InitializeComponent();
        }
    }
}
