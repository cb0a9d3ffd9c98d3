/*
 * Adds Mansione and Attivita strings to the fields of MezziReportHelper.
 */
namespace VallaTix.DAL.Helpers
{
    public class ReportDatiMansioni_Mezzi:MezziReportHelper
    {
        public string Mansione { get; set; }
        public string Attivita { get; set; }
    }
}
