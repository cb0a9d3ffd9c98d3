// Stand-in for Stimulsoft Reports' solid brush.
using System.Drawing;

namespace Stimulsoft.Base.Drawing
{
    public class StiSolidBrush : StiBrush
    {
        public StiSolidBrush(Color color)
        {
        }
    }
}
