using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.SSItems
{
    /// <summary>
    /// Interaction logic for SSEsamiView.xaml
    /// </summary>
    public partial class SSEsamiView : UserControl
    {
        public SSEsamiView()
        {
            InitializeComponent();
        }
    }
}
