/*
 * Link row recording that an employee holds a competence, with an optional acquisition date.
 * dipendente and competenza are the foreign-key ints behind DatiDipendente and DatiCompetenza.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("dipendenti_elenco_competenze")]
    public class dipendenti_elenco_competenze : EntityBaseClass
    {
        [Key][DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int dipendente { get; set; }
        public int competenza { get; set; }
        public DateTime? data_acquisizione { get; set; }

        [ForeignKey("dipendente")]
        public virtual dipendenti DatiDipendente { get; set; }
        [ForeignKey("competenza")]
        public virtual competenze DatiCompetenza { get; set; }

        /// <summary>
        /// Validates only the competence navigation and shows a warning when it is null; the
        /// employee link and the date are not checked.
        /// </summary>
        public bool IsValid() {
            if (DatiCompetenza == null) { ShowExclamation("Selezionare la competenza"); return false; }
            return true;
        }
    }
}
