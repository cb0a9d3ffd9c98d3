// Stand-in for Stimulsoft Reports' component margins.
namespace Stimulsoft.Report.Components
{
    public struct StiMargins
    {
        public StiMargins(double left, double right, double top, double bottom)
        {
        }
    }
}
