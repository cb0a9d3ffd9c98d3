// Stand-in for Stimulsoft Reports' page: it keeps the components placed on it.
using System.Collections.Generic;

namespace Stimulsoft.Report.Components
{
    public class StiPage
    {
        /// <summary>
        /// Printable width of an A4 page with 1 cm margins, in centimetres.
        /// </summary>
        public double Width { get; } = 19;

        public double GridSize { get; } = 0.2;

        public List<StiComponent> Components { get; } = new List<StiComponent>();
    }
}
