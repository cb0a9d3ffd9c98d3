/*
 * Links one assignment type to one job role and is scoped to the risk-evaluation document current
 * at construction. The int keys mansione and incarico map through ForeignKey attributes to
 * DettaglioMansione and DettaglioIncarico, and IsValid requires the assignment navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning an assignment type to a job role within the current risk-evaluation
    /// document.
    /// </summary>
    [Table("mansioni_elenco_incarichi")]
    public class mansioni_elenco_incarichi : EntityBaseClass
    {
        public mansioni_elenco_incarichi()
        {
            // Read from the shared ModelGlobals singleton, so the current document must be set
            // before the row is built.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int mansione { get; set; }
        public int incarico { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Only the assignment navigation is checked; an incarico id alone, or a missing role,
            // does not change the result.
            if (DettaglioIncarico == null)
            {
                ShowExclamation("Selezionare l'incarico");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("mansione")]
        public virtual mansioni DettaglioMansione { get; set; }
        [ForeignKey("incarico")]
        public virtual incarichi DettaglioIncarico { get; set; }
        #endregion
    }
}
