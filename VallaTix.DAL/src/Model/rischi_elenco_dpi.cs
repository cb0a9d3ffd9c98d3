/*
 * Joins a risk to a protective equipment item in the current risk-evaluation document. The integer
 * columns rischio and dpi back DettaglioRischio and DettaglioDPI. The document key is set at
 * construction, and RischiRepository.GetDPI filters on it together with the risk id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a protective equipment item (DPI) to a risk within the current
    /// risk-evaluation document.
    /// </summary>
    [Table("rischi_elenco_dpi")]
    public class rischi_elenco_dpi : EntityBaseClass
    {
        public rischi_elenco_dpi()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int rischio { get; set; }
        public int dpi { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Requires the DettaglioDPI object itself. Setting only the dpi integer still fails,
            // and the risk side is not checked.
            if (DettaglioDPI == null)
            {
                ShowExclamation("Selezionare il DPI");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("rischio")]
        public virtual rischi DettaglioRischio { get; set; }
        [ForeignKey("dpi")]
        public virtual dpi DettaglioDPI { get; set; }
        #endregion
    }
}
