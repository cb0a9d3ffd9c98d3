/*
 * Five-string report row; Periodicita here is text, unlike the int in DatiCorsoEffettuato.
 */
namespace VallaTix.DAL.Helpers
{
    public class CorsiReportHelper
    {
        public string Nome { get; set; }
        public string Descrizione { get; set; }
        public string Tipo { get; set; }
        public string Periodicita { get; set; }
        public string Provenienza { get; set; }
    }
}
