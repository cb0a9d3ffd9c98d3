/*
 * Links one course to one job role with a periodicity value and is scoped to the risk-evaluation
 * document current at construction. FK_Corso and FK_mansione map through ForeignKey attributes to
 * the DettaglioCorso and DettaglioMansione navigations, Periodicita raises a change notification,
 * and IsValid requires the course navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a course to a job role within the current risk-evaluation document. The
    /// role key is FK_mansione and its navigation DettaglioMansione.
    /// </summary>
    [Table("mansioni_elenco_corsi")]
    public class mansioni_elenco_corsi : EntityBaseClass
    {
        public mansioni_elenco_corsi()
        {
            // Copied from the global current-document id at construction, so switching documents
            // afterwards leaves existing rows where they were.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_Corso { get; set; }
        public int FK_mansione { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// Periodicita starts at 0 on a new row and the setter stores any int, including zero or
        /// negatives; nothing here checks its range.
        /// </summary>
        public int Periodicita
        {
            get { return _periodicita; }
            set
            {
                _periodicita = value;
                OnPropertyChanged(this.NameOf(p => p.Periodicita));
            }
        }
        private int _periodicita;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Checks DettaglioCorso rather than FK_Corso, so the course object must be assigned or
            // loaded for the row to pass.
            if (DettaglioCorso == null)
            {
                ShowExclamation("Selezionare il corso");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("FK_Corso")]
        public virtual corsi DettaglioCorso { get; set; }
        [ForeignKey("FK_mansione")]
        public virtual mansioni DettaglioMansione { get; set; }
        #endregion
    }
}
