// Stand-in for Stimulsoft Reports' component border.
using System.Drawing;

namespace Stimulsoft.Base.Drawing
{
    public class StiBorder
    {
        internal StiBorder()
        {
        }

        /// <summary>
        /// This keeps only the side, while Stimulsoft's StiBorder also keeps the colour, size,
        /// style and shadow arguments.
        /// </summary>
        public StiBorder(StiBorderSides side, Color color, double size, StiPenStyle style, bool dropShadow,
            double shadowSize, StiBrush shadowBrush, bool topmost)
        {
            Side = side;
        }

        public StiBorderSides Side { get; set; }
    }
}
