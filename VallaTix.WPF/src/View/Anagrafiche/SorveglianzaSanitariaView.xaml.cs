/*
 * Code-behind for a user control whose constructor just loads its XAML.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class SorveglianzaSanitariaView : UserControl
    {
        public SorveglianzaSanitariaView()
        {
            InitializeComponent();
        }
    }
}
