/*
 * Link row placing an employee on a training event. evento and dipendente are the foreign-key ints
 * behind EventoFormazione and DettaglioDipendente, with no validation or notifying properties.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("evento_formazione_elenco_dipendenti")]
    public class evento_formazione_elenco_dipendenti : EntityBaseClass
    {
        [Key][DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int evento { get; set; }
        public int dipendente { get; set; }

        [ForeignKey("evento")]
        public virtual evento_formazione EventoFormazione { get; set; }
        [ForeignKey("dipendente")]
        public virtual dipendenti DettaglioDipendente { get; set; }
    }
}
