// Stand-in for Stimulsoft Reports' PDF export settings.
namespace Stimulsoft.Report.Export
{
    public class StiPdfExportSettings
    {
        public StiPdfImageCompressionMethod ImageCompressionMethod { get; set; }
        public float ImageQuality { get; set; }
        public float ImageResolution { get; set; }
    }
}
