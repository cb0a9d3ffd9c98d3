// Stand-in for Stimulsoft Reports' export formats.
namespace Stimulsoft.Report
{
    public enum StiExportFormat
    {
        Pdf
    }
}
