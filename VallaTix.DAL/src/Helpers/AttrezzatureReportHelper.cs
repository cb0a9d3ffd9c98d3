/*
 * Flat report row of three strings, with no logic.
 */
namespace VallaTix.DAL.Helpers
{
    public class AttrezzatureReportHelper
    {
        public string Descrizione { get; set; }
        public string Note { get; set; }
        public string Provenienza { get; set; }
    }
}
