// Stand-in for Stimulsoft Reports' text expression: literal text or {DataSource.Column}.
namespace Stimulsoft.Report.Components
{
    public class StiExpression
    {
        public string Value { get; set; }
    }
}
