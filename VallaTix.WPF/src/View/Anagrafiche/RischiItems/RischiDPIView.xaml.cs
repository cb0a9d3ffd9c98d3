using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.RischiItems
{
    /// <summary>
    /// Interaction logic for RischiDPIView.xaml
    /// </summary>
    public partial class RischiDPIView : UserControl
    {
        public RischiDPIView()
        {
            InitializeComponent();
        }
    }
}
