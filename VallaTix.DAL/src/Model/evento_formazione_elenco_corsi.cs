/*
 * Link row joining a training event to a course. evento_formazione and corso hold the keys behind
 * DettaglioEventoFormazione and DettaglioCorso, and ElencoCorsi reads DettaglioCorso.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("evento_formazione_elenco_corsi")]
    public class evento_formazione_elenco_corsi : EntityBaseClass
    {
        [Key][DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int evento_formazione { get; set; }
        public int corso { get; set; }

        [ForeignKey("evento_formazione")]
        public virtual evento_formazione DettaglioEventoFormazione { get; set; }
        [ForeignKey("corso")]
        public virtual corsi DettaglioCorso { get; set; }
    }
}
