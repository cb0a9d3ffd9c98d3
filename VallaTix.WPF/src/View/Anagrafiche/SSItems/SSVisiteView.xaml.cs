using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.SSItems
{
    /// <summary>
    /// Interaction logic for SSVisiteView.xaml
    /// </summary>
    public partial class SSVisiteView : UserControl
    {
        public SSVisiteView()
        {
            InitializeComponent();
        }
    }
}
