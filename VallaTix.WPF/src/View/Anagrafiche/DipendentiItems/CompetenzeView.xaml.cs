using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.DipendentiItems
{
    /// <summary>
    /// Interaction logic for CompetenzeView.xaml
    /// </summary>
    public partial class CompetenzeView : UserControl
    {
        public CompetenzeView()
        {
            InitializeComponent();
        }
    }
}
