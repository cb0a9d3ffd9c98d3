// Stand-in for Stimulsoft Reports' brush base type.
namespace Stimulsoft.Base.Drawing
{
    public abstract class StiBrush
    {
    }
}
