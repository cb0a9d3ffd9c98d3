/*
 * Links one skill to one job role and is scoped to the risk-evaluation document current at
 * construction. The int keys mansione and competenza map through ForeignKey attributes to
 * DettaglioMansione and DettaglioCompetenza, and IsValid requires the skill navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a skill to a job role within the current risk-evaluation document.
    /// </summary>
    [Table("mansioni_elenco_competenze")]
    public class mansioni_elenco_competenze : EntityBaseClass
    {
        public mansioni_elenco_competenze()
        {
            // Read from the shared ModelGlobals singleton, so the current document must be chosen
            // before a row is created.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int mansione { get; set; }
        public int competenza { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Only the skill navigation is checked; a competenza id alone does not pass, and the
            // role is not checked at all.
            if (DettaglioCompetenza == null)
            {
                ShowExclamation("Selezionare la competenza");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("mansione")]
        public virtual mansioni DettaglioMansione { get; set; }
        [ForeignKey("competenza")]
        public virtual competenze DettaglioCompetenza { get; set; }
        #endregion
    }
}
