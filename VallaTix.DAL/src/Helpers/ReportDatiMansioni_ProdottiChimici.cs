/*
 * Adds Mansione and Attivita strings to the fields of ProdottiChimiciReportHelper.
 */
namespace VallaTix.DAL.Helpers
{
    public class ReportDatiMansioni_ProdottiChimici:ProdottiChimiciReportHelper
    {
        public string Mansione { get; set; }
        public string Attivita { get; set; }
    }
}
