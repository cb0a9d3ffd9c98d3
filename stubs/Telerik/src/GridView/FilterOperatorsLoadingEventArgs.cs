// Stand-in for Telerik UI for WPF's FilterOperatorsLoadingEventArgs: the column and the operators it offers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    public class FilterOperatorsLoadingEventArgs : EventArgs
    {
        public FilterOperatorsLoadingEventArgs(DataGridColumn column)
        {
            Column = column;
            AvailableOperators = Enum.GetValues(typeof(FilterOperator)).Cast<FilterOperator>().ToList();
        }

        public DataGridColumn Column { get; }

        /// <summary>
        /// Every operator to start with; a handler removes those that do not suit the column.
        /// </summary>
        public ICollection<FilterOperator> AvailableOperators { get; }

        public FilterOperator? DefaultOperator1 { get; set; }
        public FilterOperator? DefaultOperator2 { get; set; }
    }
}
