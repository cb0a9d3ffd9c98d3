/*
 * Loads this user control's XAML content and holds no other logic.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class TipiCorsoView : UserControl
    {
        public TipiCorsoView()
        {
            InitializeComponent();
        }
    }
}
