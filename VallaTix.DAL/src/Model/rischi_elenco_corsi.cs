/*
 * Joins a risk to a course in the current risk-evaluation document. The integer columns rischio
 * and corso hold the keys behind DettaglioRischio and DettaglioCorso, linked through ForeignKey
 * attributes. The document key is taken from the current document at construction, and
 * RischiRepository.GetCorsi filters on it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a course to a risk within the current risk-evaluation document.
    /// </summary>
    [Table("rischi_elenco_corsi")]
    public class rischi_elenco_corsi : EntityBaseClass
    {
        public rischi_elenco_corsi()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int rischio { get; set; }
        public int corso { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Only the course navigation property is checked. The risk side and the integer corso
            // are not, so a row with only corso set still fails.
            if (DettaglioCorso == null)
            {
                ShowExclamation("Selezionare il corso");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("rischio")]
        public virtual rischi DettaglioRischio { get; set; }
        [ForeignKey("corso")]
        public virtual corsi DettaglioCorso { get; set; }
        #endregion
    }
}
