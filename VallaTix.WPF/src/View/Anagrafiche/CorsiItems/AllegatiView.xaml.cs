using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.CorsiItems
{
    /// <summary>
    /// Interaction logic for AllegatiView.xaml
    /// </summary>
    public partial class AllegatiView : UserControl
    {
        public AllegatiView()
        {
            InitializeComponent();
        }
    }
}
