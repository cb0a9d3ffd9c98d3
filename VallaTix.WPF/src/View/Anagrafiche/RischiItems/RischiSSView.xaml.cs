using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.RischiItems
{
    /// <summary>
    /// Interaction logic for RischiSSView.xaml
    /// </summary>
    public partial class RischiSSView : UserControl
    {
        public RischiSSView()
        {
            InitializeComponent();
        }
    }
}
