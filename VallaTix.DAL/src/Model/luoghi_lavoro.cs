/*
 * Describes a workplace with a description, notes and an active flag, and owns two collections of
 * link rows for its risks and its courses. The constructor marks it active, creates both
 * collections empty and stamps the current risk-evaluation document id from the shared
 * ModelGlobals singleton. Setters raise change notifications, and IsValid requires a non-blank
 * description.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Workplace with its risks and courses. New workplaces start active. Places of medical visits
    /// and exams are luoghi_visite_mediche_esami.
    /// </summary>
    [Table("luoghi_lavoro")]
    public class luoghi_lavoro : EntityBaseClass
    {
        public luoghi_lavoro()
        {
            attivo = true;
            // Both collections start empty rather than null, so code can add link rows to a new
            // workplace before it is saved.
            RischiAssociati = new ObservableCollection<luoghi_lavoro_elenco_rischi>();
            CorsiAssociati = new ObservableCollection<luoghi_lavoro_elenco_corsi>();
            // The document id comes from global state at construction, so it must be selected
            // before a new workplace is created.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        public string descrizione
        {
            get { return _descrizione; }
            set
            {
                _descrizione = value;
                OnPropertyChanged(this.NameOf(p => p.descrizione));
            }
        }
        private string _descrizione;
        /// <summary>
        /// Notes are not validated; null, empty and any text are all accepted.
        /// </summary>
        public string note
        {
            get { return _note; }
            set
            {
                _note = value;
                OnPropertyChanged(this.NameOf(p => p.note));
            }
        }
        private string _note;
        public bool attivo
        {
            get { return _attivo; }
            set
            {
                _attivo = value;
                OnPropertyChanged(this.NameOf(p => p.attivo));
            }
        }
        private bool _attivo;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Null, "" and whitespace-only descriptions fail with the message; the collections are
            // not checked, so a workplace with no risks or courses passes.
            if (string.IsNullOrWhiteSpace(descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        /// <summary>
        /// ObservableCollection raises change events on add and remove, so lists bound to these
        /// properties update as link rows change; replacing the whole collection through the setter
        /// raises no notification.
        /// </summary>
        public virtual ObservableCollection<luoghi_lavoro_elenco_rischi> RischiAssociati { get; set; }
        public virtual ObservableCollection<luoghi_lavoro_elenco_corsi> CorsiAssociati { get; set; }
        #endregion
    }
}
