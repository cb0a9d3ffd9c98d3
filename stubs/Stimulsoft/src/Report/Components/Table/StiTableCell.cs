// Stand-in for Stimulsoft Reports' table cell.
using System.Drawing;
using Stimulsoft.Base.Drawing;

namespace Stimulsoft.Report.Components.Table
{
    public class StiTableCell : StiComponent
    {
        public StiExpression Text { get; } = new StiExpression();
        public StiTextHorAlignment HorAlignment { get; set; }
        public StiVertAlignment VertAlignment { get; set; }

        /// <summary>
        /// A new cell has a border with no sides, so its Side can be set at once.
        /// </summary>
        public StiBorder Border { get; set; } = new StiBorder();

        public StiBrush Brush { get; set; }
        public StiBrush TextBrush { get; set; }
        public Font Font { get; set; }
        public StiMargins Margins { get; set; }
        public bool CanGrow { get; set; }
        public bool WordWrap { get; set; }
    }
}
