/*
 * Adds Mansione and Attivita strings to the fields of RischiReportHelper.
 */
namespace VallaTix.DAL.Helpers
{
    public class ReportDatiMansioni_Rischi:RischiReportHelper
    {
        public string Mansione { get; set; }
        public string Attivita { get; set; }
    }
}
