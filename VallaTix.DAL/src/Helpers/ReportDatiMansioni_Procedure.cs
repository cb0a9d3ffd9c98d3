/*
 * Adds Mansione and Attivita strings to the fields of ProcedureHelperClass.
 */
namespace VallaTix.DAL.Helpers
{
    public class ReportDatiMansioni_Procedure : ProcedureHelperClass
    {
        public string Mansione { get; set; }
        public string Attivita { get; set; }
    }
}
