/*
 * Entity Framework row linking an activity to a vehicle, stamped with the current risk-evaluation
 * document id when constructed. The navigations resolve through the attivita and mezzo key ints.
 * IsValid refuses a row with no vehicle chosen.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a vehicle to an activity within the current risk-evaluation document.
    /// </summary>
    [Table("attivita_elenco_mezzi")]
    public class attivita_elenco_mezzi : EntityBaseClass
    {
        public attivita_elenco_mezzi()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int attivita { get; set; }
        public int mezzo { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            if (DettaglioMezzo == null)
            {
                // The message is reported before false is returned, so a caller only needs to stop
                // on false without telling the user itself.
                ShowExclamation("Selezionare il mezzo");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("attivita")]
        public virtual attivita DettaglioAttivita { get; set; }
        [ForeignKey("mezzo")]
        public virtual mezzi DettaglioMezzo { get; set; }
        #endregion
    }
}
