// Stand-in for Stimulsoft Reports' pen styles.
namespace Stimulsoft.Base.Drawing
{
    public enum StiPenStyle
    {
        Solid
    }
}
