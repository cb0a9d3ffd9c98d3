// Stand-in for Stimulsoft Reports' horizontal text alignment.
namespace Stimulsoft.Base.Drawing
{
    public enum StiTextHorAlignment
    {
        Left,
        Center
    }
}
