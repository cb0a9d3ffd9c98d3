using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.CorsiItems
{
    /// <summary>
    /// Interaction logic for ArgomentiView.xaml
    /// </summary>
    public partial class ArgomentiView : UserControl
    {
        public ArgomentiView()
        {
            InitializeComponent();
        }
    }
}
