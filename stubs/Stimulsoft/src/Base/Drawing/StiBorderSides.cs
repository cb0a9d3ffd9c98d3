// Stand-in for Stimulsoft Reports' border sides.
namespace Stimulsoft.Base.Drawing
{
    public enum StiBorderSides
    {
        None,
        All
    }
}
