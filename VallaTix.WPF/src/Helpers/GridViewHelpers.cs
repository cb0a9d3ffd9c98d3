using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace VallaTix.WPF.Helpers
{
    public static class GridViewHelpers
    {
        /// <summary>
        /// Shared by every grid of the views: text columns start filtering with "contains", all
        /// other columns with "is equal to". The operators on offer are left as they are.
        /// </summary>
        public static void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            if (e.Column is DataGridTextColumn)
                e.DefaultOperator1 = FilterOperator.Contains;
            else
                e.DefaultOperator1 = FilterOperator.IsEqualTo;
        }
    }
}
