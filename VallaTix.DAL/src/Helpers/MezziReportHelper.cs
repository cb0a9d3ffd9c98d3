namespace VallaTix.DAL.Helpers
{
    /// <summary>
    /// Report row for one vehicle; all three fields are strings that default to null.
    /// </summary>
    public class MezziReportHelper
    {
        /// <summary>
        /// The descrizione
        /// </summary>
        public string Descrizione { get; set; }
        /// <summary>
        /// The note
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// The provenienza
        /// </summary>
        public string Provenienza { get; set; }
    }
}
