/*
 * Code-behind that builds the view from its markup and sends grid filter-operator loading to a
 * shared helper.
 */
using VallaTix.WPF.Helpers;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class AttrezzatureView
    {
        public AttrezzatureView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes sender and arguments to GridViewHelpers unchanged, so the filter-operator
        /// handling is kept in one place.
        /// </summary>
        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
