// Stand-in for Telerik UI for WPF's FilterOperatorsLoadingEventArgs: the column and the operator it starts with.
using System;
using System.Windows.Controls;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    public class FilterOperatorsLoadingEventArgs : EventArgs
    {
        public FilterOperatorsLoadingEventArgs(DataGridColumn column)
        {
            Column = column;
        }

        public DataGridColumn Column { get; }

        public FilterOperator? DefaultOperator1 { get; set; }
    }
}
