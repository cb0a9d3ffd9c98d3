/*
 * Joins a risk to a health surveillance plan in the current risk-evaluation document. The integer
 * columns rischio and sorveglianza_sanitaria back the two Dettaglio navigation properties. The
 * document key is set from the current document at construction.
 * RischiRepository.GetSorveglianzaSanitaria filters on both the risk id and that key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a health surveillance plan to a risk within the current risk-evaluation
    /// document.
    /// </summary>
    [Table("rischi_elenco_sorveglianza_sanitaria")]
    public class rischi_elenco_sorveglianza_sanitaria : EntityBaseClass
    {
        public rischi_elenco_sorveglianza_sanitaria()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int rischio { get; set; }
        /// <summary>
        /// This property has the same name as the type sorveglianza_sanitaria. The ForeignKey
        /// string below refers to this integer property, not to the type.
        /// </summary>
        public int sorveglianza_sanitaria { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            if (DettaglioSorveglianzaSanitaria == null)
            {
                ShowExclamation("Selezionare sorveglianza sanitaria");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("rischio")]
        public virtual rischi DettaglioRischio { get; set; }
        [ForeignKey("sorveglianza_sanitaria")]
        public virtual sorveglianza_sanitaria DettaglioSorveglianzaSanitaria { get; set; }
        #endregion
    }
}
