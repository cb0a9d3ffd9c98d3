/*
 * WPF user control code-behind: its constructor calls InitializeComponent to build the content
 * declared in XAML.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.MansioniItems
{
    /// <summary>
    /// Interaction logic for MansioniCorsiView.xaml
    /// </summary>
    public partial class MansioniCorsiView : UserControl
    {
        public MansioniCorsiView()
        {
            InitializeComponent();
        }
    }
}
