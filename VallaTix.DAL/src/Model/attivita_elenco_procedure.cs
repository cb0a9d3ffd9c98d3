/*
 * Entity Framework row linking an activity to a procedure, stamped with the current
 * risk-evaluation document id when constructed. The navigations resolve through the attivita and
 * procedura key ints. IsValid refuses a row with no procedure chosen.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a procedure to an activity within the current risk-evaluation document.
    /// </summary>
    [Table("attivita_elenco_procedure")]
    public class attivita_elenco_procedure : EntityBaseClass
    {
        public attivita_elenco_procedure()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int attivita { get; set; }
        public int procedura { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            if (DettaglioProcedura == null)
            {
                ShowExclamation("Selezionare la procedura");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("attivita")]
        public virtual attivita DettaglioAttivita { get; set; }
        /// <summary>
        /// The ForeignKey string names the int property procedura in this class, not the type that
        /// shares its name.
        /// </summary>
        [ForeignKey("procedura")]
        public virtual procedura DettaglioProcedura { get; set; }
        #endregion
    }
}
