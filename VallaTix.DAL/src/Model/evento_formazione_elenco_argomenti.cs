/*
 * Link row joining a training event to a course topic through FK_evento and FK_argomento. It does
 * not derive from EntityBaseClass, so it raises no change notifications.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("evento_formazione_elenco_argomenti")]
    public class evento_formazione_elenco_argomenti
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public int FK_evento { get; set; }

        public int FK_argomento { get; set; }


        [ForeignKey("FK_evento")]
        public virtual evento_formazione EventoFormazione { get; set; }

        [ForeignKey("FK_argomento")]
        public virtual argomenti_corsi Argomento { get; set; }
    }
}
