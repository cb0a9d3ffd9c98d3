// Stand-in for Stimulsoft Reports' vertical alignment.
namespace Stimulsoft.Base.Drawing
{
    public enum StiVertAlignment
    {
        Center
    }
}
