/*
 * Code-behind for a WPF user control whose constructor does nothing but load the elements declared
 * in its XAML.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.MansioniItems
{
    /// <summary>
    /// Interaction logic for MansioniCompetenzeView.xaml
    /// </summary>
    public partial class MansioniCompetenzeView : UserControl
    {
        public MansioniCompetenzeView()
        {
            InitializeComponent();
        }
    }
}
