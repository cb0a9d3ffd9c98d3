/*
 * Links one skill to one assignment type and is scoped to the risk-evaluation document current at
 * construction. The plain int keys incarico and competenza map through ForeignKey attributes to
 * the DettaglioIncarico and DettaglioCompetenza navigations, and IsValid requires the skill
 * navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a skill to an assignment type within the current risk-evaluation
    /// document.
    /// </summary>
    [Table("incarichi_elenco_competenze")]
    public class incarichi_elenco_competenze : EntityBaseClass
    {
        public incarichi_elenco_competenze()
        {
            // Read from the shared ModelGlobals singleton, so changing the current document before
            // a row is created changes the document the row belongs to.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int incarico { get; set; }
        public int competenza { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Only the skill is checked, and through its navigation: a bare competenza id without
            // DettaglioCompetenza assigned or loaded fails.
            if (DettaglioCompetenza == null)
            {
                ShowExclamation("Selezionare la competenza");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("incarico")]
        public virtual incarichi DettaglioIncarico { get; set; }
        [ForeignKey("competenza")]
        public virtual competenze DettaglioCompetenza { get; set; }
        #endregion
    }
}
