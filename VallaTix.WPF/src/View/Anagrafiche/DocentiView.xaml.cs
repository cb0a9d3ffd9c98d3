/*
 * Code-behind that builds the view from its markup and hands grid filter-operator loading to a
 * shared helper.
 */
using VallaTix.WPF.Helpers;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class DocentiView
    {
        public DocentiView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Passes sender and arguments to GridViewHelpers unchanged, so this grid filters like the
        /// others.
        /// </summary>
        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
