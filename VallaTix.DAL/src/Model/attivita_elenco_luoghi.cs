/*
 * Entity Framework row linking an activity to a workplace, stamped with the current
 * risk-evaluation document id when constructed. The navigations resolve through the attivita and
 * luogo key ints. IsValid refuses a row with no workplace chosen.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a workplace to an activity within the current risk-evaluation document.
    /// </summary>
    [Table("attivita_elenco_luoghi")]
    public class attivita_elenco_luoghi : EntityBaseClass
    {
        public attivita_elenco_luoghi()
        {
            // Rows loaded by Entity Framework end up with their stored value, because the context
            // sets properties after this constructor has run.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int attivita { get; set; }
        public int luogo { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            if (DettaglioLuogo == null)
            {
                ShowExclamation("Selezionare il luogo di lavoro");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("attivita")]
        public virtual attivita DettaglioAttivita { get; set; }
        [ForeignKey("luogo")]
        public virtual luoghi_lavoro DettaglioLuogo { get; set; }
        #endregion
    }
}
