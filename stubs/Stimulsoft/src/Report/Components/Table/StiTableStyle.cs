// Stand-in for Stimulsoft Reports' table styles, which the callers pick by number.
namespace Stimulsoft.Report.Components.Table
{
    public enum StiTableStyle
    {
    }
}
