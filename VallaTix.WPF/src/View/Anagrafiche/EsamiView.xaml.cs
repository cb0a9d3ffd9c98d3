/*
 * Code-behind that builds the view from its markup and sends grid filter-operator loading to a
 * shared helper.
 */
using VallaTix.WPF.Helpers;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class EsamiView
    {
        public EsamiView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Forwards the Telerik event unchanged, so the filter-operator handling lives in
        /// GridViewHelpers.
        /// </summary>
        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
