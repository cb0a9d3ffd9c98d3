/*
 * Holds one link between a course and a DPI item, stamped with the risk-evaluation document that
 * is current when the object is built. The constructor reads the shared ModelGlobals singleton,
 * the periodicita setter raises a change notification for bindings, and IsValid checks the course
 * navigation before the row is accepted.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a course to a protective equipment item (DPI) within a risk-evaluation
    /// document.
    /// </summary>
    [Table("dpi_elenco_corsi")]
    public class dpi_elenco_corsi : EntityBaseClass
    {
        public dpi_elenco_corsi()
        {
            // Copies the globally selected document id at construction, so that id must be chosen
            // before new rows are created; rows loaded by Entity Framework get this value first
            // and then their stored one.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_Corso { get; set; }
        public int FK_DPI { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// The setter names the property through the NameOf lambda, so renaming it keeps the
        /// notification in step; the value starts at 0 on a new row.
        /// </summary>
        public int periodicita
        {
            get { return _periodicita; }
            set
            {
                _periodicita = value;
                OnPropertyChanged(this.NameOf(p => p.periodicita));
            }
        }
        private int _periodicita;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Checks the Corso navigation, not FK_Corso: a row whose FK_Corso is set but whose
            // Corso is neither assigned nor loaded fails here.
            if (Corso == null)
            {
                ShowExclamation("Selezionare il corso");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("FK_DPI")]
        public virtual dpi DPI { get; set; }
        [ForeignKey("FK_Corso")]
        public virtual corsi Corso { get; set; }
        #endregion
    }
}
