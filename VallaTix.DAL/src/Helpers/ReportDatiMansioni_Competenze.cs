/*
 * Adds Mansione and Attivita strings to the fields of CompetenzeReportHelper.
 */
namespace VallaTix.DAL.Helpers
{
    public class ReportDatiMansioni_Competenze:CompetenzeReportHelper
    {
        public string Mansione { get; set; }
        public string Attivita { get; set; }
    }
}
