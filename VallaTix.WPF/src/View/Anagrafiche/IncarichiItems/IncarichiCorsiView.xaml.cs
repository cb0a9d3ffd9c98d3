/*
 * Constructs the user control from markup through InitializeComponent and holds no fields,
 * handlers or other logic.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.IncarichiItems
{
    /// <summary>
    /// Interaction logic for IncarichiCorsiView.xaml
    /// </summary>
    public partial class IncarichiCorsiView : UserControl
    {
        public IncarichiCorsiView()
        {
            InitializeComponent();
        }
    }
}
