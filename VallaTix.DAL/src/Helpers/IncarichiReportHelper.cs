/*
 * Report row of Nome, Descrizione and Note, without Provenienza.
 */
namespace VallaTix.DAL.Helpers
{
    public class IncarichiReportHelper
    {
        public string Nome { get; set; }
        public string Descrizione { get; set; }
        public string Note { get; set; }
    }
}
