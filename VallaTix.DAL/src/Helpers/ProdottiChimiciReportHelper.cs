/*
 * Three-string report row, the same shape as LuoghiLavoroReportHelper.
 */
namespace VallaTix.DAL.Helpers
{
    public class ProdottiChimiciReportHelper
    {
        public string Descrizione { get; set; }
        public string Note { get; set; }
        public string Provenienza { get; set; }
    }
}
