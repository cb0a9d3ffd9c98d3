// Stand-in for Stimulsoft Reports' header band.
namespace Stimulsoft.Report.Components
{
    public class StiHeaderBand : StiComponent
    {
        public bool CanGrow { get; set; }
    }
}
