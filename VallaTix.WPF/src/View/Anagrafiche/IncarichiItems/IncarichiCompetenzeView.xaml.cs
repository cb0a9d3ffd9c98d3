/*
 * Loads this user control from its XAML via InitializeComponent; the code-behind adds no behavior
 * of its own.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.IncarichiItems
{
    /// <summary>
    /// Interaction logic for IncarichiCompetenzeView.xaml
    /// </summary>
    public partial class IncarichiCompetenzeView : UserControl
    {
        public IncarichiCompetenzeView()
        {
            InitializeComponent();
        }
    }
}
