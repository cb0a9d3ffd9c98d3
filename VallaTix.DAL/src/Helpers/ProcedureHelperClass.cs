/*
 * Report row of Nome, Descrizione and Provenienza strings.
 */
namespace VallaTix.DAL.Helpers
{
    public class ProcedureHelperClass
    {
        public string Nome { get; set; }
        public string Descrizione { get; set; }
        public string Provenienza { get; set; }
    }
}
