/*
 * Links one course to one workplace with an ordering value and is scoped to the risk-evaluation
 * document current at construction. FK_LuogoLavoro and FK_Corso map through ForeignKey attributes
 * to the LuogoLavoro and Corso navigations, Ordine raises a change notification, and IsValid
 * requires the course navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a course to a workplace within a risk-evaluation document.
    /// </summary>
    [Table("luoghi_lavoro_elenco_corsi")]
    public class luoghi_lavoro_elenco_corsi : EntityBaseClass
    {
        public luoghi_lavoro_elenco_corsi()
        {
            // Stamped from the shared ModelGlobals singleton, so the current document must be set
            // before the row is built.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_LuogoLavoro { get; set; }
        public int FK_Corso { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// Ordine starts at 0 on every new row and nothing here keeps values unique, so ordering
        /// among equal values is left to the code that sorts them.
        /// </summary>
        public int Ordine
        {
            get { return _ordine; }
            set
            {
                _ordine = value;
                OnPropertyChanged(this.NameOf(p => p.Ordine));
            }
        }
        private int _ordine;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Checks the Corso navigation, so setting only FK_Corso is not enough to pass.
            if (Corso == null)
            {
                ShowExclamation("Selezionare il corso");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("FK_LuogoLavoro")]
        public virtual luoghi_lavoro LuogoLavoro { get; set; }
        [ForeignKey("FK_Corso")]
        public virtual corsi Corso { get; set; }
        #endregion
    }
}
