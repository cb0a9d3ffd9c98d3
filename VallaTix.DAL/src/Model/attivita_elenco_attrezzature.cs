/*
 * Entity Framework row linking an activity to an equipment item, stamped at creation with the
 * current risk-evaluation document id. The two navigations resolve through the attivita and
 * attrezzatura key ints. IsValid reports a missing equipment selection through ShowExclamation and
 * returns false, so the caller can stop before saving.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning an equipment item to an activity within the current risk-evaluation
    /// document.
    /// </summary>
    [Table("attivita_elenco_attrezzature")]
    public class attivita_elenco_attrezzature : EntityBaseClass
    {
        public attivita_elenco_attrezzature()
        {
            // The id is copied once, so rows created before the current document changes keep the
            // old value.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int attivita { get; set; }
        public int attrezzatura { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            if (DettaglioAttrezzatura == null)
            {
                ShowExclamation("Selezionare l'attrezzatura");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("attivita")]
        public virtual attivita DettaglioAttivita { get; set; }
        [ForeignKey("attrezzatura")]
        public virtual attrezzature DettaglioAttrezzatura { get; set; }
        #endregion
    }
}
