// Stand-in for Stimulsoft Reports' database base type.
namespace Stimulsoft.Report.Dictionary
{
    public abstract class StiDatabase
    {
    }
}
