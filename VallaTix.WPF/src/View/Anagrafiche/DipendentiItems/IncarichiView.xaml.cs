using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.DipendentiItems
{
    /// <summary>
    /// Interaction logic for IncarichiView.xaml
    /// </summary>
    public partial class IncarichiView : UserControl
    {
        public IncarichiView()
        {
            InitializeComponent();
        }
    }
}
