/*
 * Links one activity to one job role and is scoped to the risk-evaluation document current at
 * construction. The int keys mansione and attivita map through ForeignKey attributes to
 * DettaglioMansione and DettaglioAttivita, and IsValid requires the activity navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning an activity to a job role within the current risk-evaluation document.
    /// </summary>
    [Table("mansioni_elenco_attivita")]
    public class mansioni_elenco_attivita : EntityBaseClass
    {
        public mansioni_elenco_attivita()
        {
            // Copied once from the shared current-document id; rows loaded from the database then
            // get their stored document id.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int mansione { get; set; }
        public int attivita { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // The role side is not checked; an attivita id without DettaglioAttivita set or loaded
            // fails with the activity message.
            if (DettaglioAttivita == null)
            {
                ShowExclamation("Selezionare l'attività");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("mansione")]
        public virtual mansioni DettaglioMansione { get; set; }
        [ForeignKey("attivita")]
        public virtual attivita DettaglioAttivita { get; set; }
        #endregion
    }
}
