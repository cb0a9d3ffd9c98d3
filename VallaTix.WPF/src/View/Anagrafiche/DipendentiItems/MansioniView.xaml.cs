using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.DipendentiItems
{
    /// <summary>
    /// Interaction logic for MansioniView.xaml
    /// </summary>
    public partial class MansioniView : UserControl
    {
        public MansioniView()
        {
            InitializeComponent();
        }
    }
}
