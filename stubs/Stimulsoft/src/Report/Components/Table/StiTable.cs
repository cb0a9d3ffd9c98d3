// Stand-in for Stimulsoft Reports' table: CreateCell fills Components with its cells.
using System.Collections.Generic;
using Stimulsoft.Base.Drawing;

namespace Stimulsoft.Report.Components.Table
{
    public class StiTable : StiComponent
    {
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
        public int HeaderRowsCount { get; set; }
        public int FooterRowsCount { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public string DataSourceName { get; set; }
        public StiBorder Border { get; set; }
        public StiTableStyle TableStyle { get; set; }

        /// <summary>
        /// The cells, row after row: the cell in row r, column c is at r * ColumnCount + c.
        /// </summary>
        public List<StiComponent> Components { get; } = new List<StiComponent>();

        /// <summary>
        /// Replaces the cells with RowCount * ColumnCount empty ones.
        /// </summary>
        public void CreateCell()
        {
            Components.Clear();
            for (int i = 0; i < RowCount * ColumnCount; i++)
                Components.Add(new StiTableCell());
        }
    }
}
