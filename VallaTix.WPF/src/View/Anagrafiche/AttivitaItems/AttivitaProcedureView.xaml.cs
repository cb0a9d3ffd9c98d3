/*
 * Code-behind for a WPF user control whose only logic sends a Telerik grid's filter-operator
 * loading event to a shared helper.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using VallaTix.WPF.Helpers;

namespace VallaTix.WPF.View.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// Interaction logic for AttivitaProcedureView.xaml
    /// </summary>
    public partial class AttivitaProcedureView : UserControl
    {
        public AttivitaProcedureView()
        {
            // Loads the XAML markup, which also attaches the grid event handler below.
            InitializeComponent();
        }
        /// <summary>
        /// Passes sender and arguments to the shared helper, as the sibling views do.
        /// </summary>
        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
