// Stand-in for Stimulsoft Reports' component base type.
namespace Stimulsoft.Report.Components
{
    public abstract class StiComponent
    {
        public string Name { get; set; }
    }
}
