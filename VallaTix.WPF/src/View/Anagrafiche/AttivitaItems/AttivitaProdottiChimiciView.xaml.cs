/*
 * Code-behind for a WPF user control that builds its UI from XAML and hands the grid's
 * filter-operator loading to a shared helper.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using VallaTix.WPF.Helpers;

namespace VallaTix.WPF.View.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// Interaction logic for AttivitaProdottiChimiciView.xaml
    /// </summary>
    public partial class AttivitaProdottiChimiciView : UserControl
    {
        public AttivitaProdottiChimiciView()
        {
            // Must run before any element named in the XAML is used.
            InitializeComponent();
        }
        /// <summary>
        /// The handler keeps no state; the helper receives the raising grid and decides the offered
        /// operators.
        /// </summary>
        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
