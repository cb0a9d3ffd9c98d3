/*
 * Adds Mansione and Attivita strings to the fields of CorsiReportHelper.
 */
namespace VallaTix.DAL.Helpers
{
    public class ReportDatiMansioni_Corsi:CorsiReportHelper
    {
        public string Mansione { get; set; }
        public string Attivita { get; set; }
    }
}
