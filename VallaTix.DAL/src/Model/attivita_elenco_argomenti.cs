using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a course topic to an activity within a risk-evaluation document. The key
    /// is Id and the activity key FK_attivita, as in the creating migration.
    /// </summary>
    [Table("attivita_elenco_argomenti")]
    public class attivita_elenco_argomenti : EntityBaseClass
    {
        public attivita_elenco_argomenti()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public int FK_attivita { get; set; }
        public int FK_argomento { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            if (Argomento == null)
            {
                ShowExclamation("Selezionare l'argomento");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("FK_attivita")]
        public virtual attivita DettaglioAttivita { get; set; }
        [ForeignKey("FK_argomento")]
        public virtual argomenti_corsi Argomento { get; set; }
        #endregion
    }
}
