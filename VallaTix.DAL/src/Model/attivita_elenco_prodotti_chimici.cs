/*
 * Entity Framework row linking an activity to a chemical product, stamped with the current
 * risk-evaluation document id when constructed. The navigations resolve through FK_Attivita and
 * FK_ProdottoChimico. IsValid refuses a row whose product reference is empty.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a chemical product to an activity within the current risk-evaluation
    /// document. Here the activity navigation is Attivita, with key FK_Attivita.
    /// </summary>
    [Table("attivita_elenco_prodotti_chimici")]
    public class attivita_elenco_prodotti_chimici : EntityBaseClass
    {
        public attivita_elenco_prodotti_chimici()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        /// <summary>
        /// Unlike most sibling activity lists, both keys carry the FK_ prefix, and the ForeignKey
        /// strings below must match these names exactly.
        /// </summary>
        public int FK_Attivita { get; set; }
        public int FK_ProdottoChimico { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // A row whose FK_ProdottoChimico is set but whose ProdottoChimico reference is null
            // still fails.
            if (ProdottoChimico == null)
            {
                ShowExclamation("Selezionare il prodotto chimico");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("FK_Attivita")]
        public virtual attivita Attivita { get; set; }
        [ForeignKey("FK_ProdottoChimico")]
        public virtual prodotti_chimici ProdottoChimico { get; set; }
        #endregion
    }
}
