// Stand-in for Stimulsoft Reports' PDF image compression methods.
namespace Stimulsoft.Report.Export
{
    public enum StiPdfImageCompressionMethod
    {
        Jpeg
    }
}
