using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.RischiItems
{
    /// <summary>
    /// Interaction logic for RischiCorsiView.xaml
    /// </summary>
    public partial class RischiCorsiView : UserControl
    {
        public RischiCorsiView()
        {
            InitializeComponent();
        }
    }
}
