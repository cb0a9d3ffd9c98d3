/*
 * Code-behind for a WPF user control whose content all comes from XAML, which the constructor
 * loads.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.MansioniItems
{
    /// <summary>
    /// Interaction logic for MansioniIncarichiView.xaml
    /// </summary>
    public partial class MansioniIncarichiView : UserControl
    {
        public MansioniIncarichiView()
        {
            InitializeComponent();
        }
    }
}
