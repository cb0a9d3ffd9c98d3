/*
 * Three-string report row, the same shape as AttrezzatureReportHelper.
 */
namespace VallaTix.DAL.Helpers
{
    public class LuoghiLavoroReportHelper
    {
        public string Descrizione { get; set; }
        public string Note { get; set; }
        public string Provenienza { get; set; }
    }
}
