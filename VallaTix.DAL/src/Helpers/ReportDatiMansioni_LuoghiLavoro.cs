/*
 * Adds Mansione and Attivita strings to the fields of LuoghiLavoroReportHelper.
 */
namespace VallaTix.DAL.Helpers
{
    public class ReportDatiMansioni_LuoghiLavoro:LuoghiLavoroReportHelper
    {
        public string Mansione { get; set; }
        public string Attivita { get; set; }
    }
}
