/*
 * Plain data holder with eleven settable properties and no behaviour.
 */
using System;

namespace VallaTix.DAL.Helpers
{
    public class DatiCorsoEffettuato
    {
        /// <summary>
        /// DataInizio and DurataOre are nullable, so missing values stay null. Periodicita and
        /// ProssimaScadenza are not nullable, so they default to 0 and DateTime.MinValue when never
        /// set.
        /// </summary>
        public DateTime? DataInizio { get; set; }
        public double? DurataOre { get; set; }
        public string SedeCorso { get; set; }
        public string CorsiEffettuati { get; set; }
        public string ArgomentiTrattati { get; set; }
        public string Docenti { get; set; }
        public string Dipendenti { get; set; }
        public string RifVerbale { get; set; }
        public string Commenti { get; set; }
        public int Periodicita { get; set; }
        public DateTime ProssimaScadenza { get; set; }  
    }
}
