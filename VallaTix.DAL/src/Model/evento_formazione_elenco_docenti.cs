/*
 * Link row joining one evento_formazione to one docenti; the ForeignKey attributes bind the int
 * keys evento and docente to EventoFormazione and DettaglioDocente.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace VallaTix.DAL.Model
{
    [Table("evento_formazione_elenco_docenti")]
    public class evento_formazione_elenco_docenti : EntityBaseClass
    {
        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        /// <summary>
        /// Both keys are non-nullable, so each row must point to an existing evento_formazione and
        /// docenti row.
        /// </summary>
        public int evento { get; set; }
        public int docente { get; set; }
        #endregion

        #region Navigazione

        [ForeignKey("evento")]
        public virtual evento_formazione EventoFormazione { get; set; }
        [ForeignKey("docente")]
        public virtual docenti DettaglioDocente { get; set; }

        #endregion
    }
}
