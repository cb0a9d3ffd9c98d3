// Stand-in for Telerik UI for WPF's RadGridView: a plain DataGrid that raises FilterOperatorsLoading.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public class RadGridView : DataGrid
    {
        private readonly HashSet<DataGridColumn> columnsNotified = new HashSet<DataGridColumn>();

        /// <summary>
        /// Raised once for each column when the grid is loaded, so the view can choose the filter
        /// operator that column starts with.
        /// </summary>
        public event EventHandler<FilterOperatorsLoadingEventArgs> FilterOperatorsLoading;

        public RadGridView()
        {
            Loaded += (sender, e) => RaiseFilterOperatorsLoading();
        }

        /// <summary>
        /// Raises the event for the columns not seen yet: a grid is loaded again each time its tab
        /// is shown.
        /// </summary>
        private void RaiseFilterOperatorsLoading()
        {
            foreach (DataGridColumn column in Columns)
            {
                if (columnsNotified.Add(column))
                    FilterOperatorsLoading?.Invoke(this, new FilterOperatorsLoadingEventArgs(column));
            }
        }
    }
}
