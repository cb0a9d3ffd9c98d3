/*
 * Entity for the mansioni table that ties a description, notes and an active flag to a required
 * DocumentoValutazioneRischio and to five collections of link rows: competenze, attivita,
 * incarichi, rischi and corsi. The constructor sets every collection to an empty
 * ObservableCollection and copies the current document key from ModelGlobals, so new objects can
 * take link rows at once. Selezionata is a notifying flag kept only in memory, and IsValid
 * requires a non-blank descrizione.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    [Table("mansioni")]
    public class mansioni:EntityBaseClass
    {
        public mansioni()
        {
            attivo = true;
            LstAttivita=new ObservableCollection<mansioni_elenco_attivita>();
            LstCompetenze=new ObservableCollection<mansioni_elenco_competenze>();
            LstIncarichi=new ObservableCollection<mansioni_elenco_incarichi>();
            LstRischi=new ObservableCollection<mansioni_elenco_rischi>();
            LstCorsi = new ObservableCollection<mansioni_elenco_corsi>();
            // Set after the collections; a row loaded by EF gets its stored key written over this
            // default.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }

        /// <summary>
        /// Required int key; because TELLEZAModel removes the cascade delete convention, the
        /// database refuses to delete a document still referenced here rather than removing these
        /// rows.
        /// </summary>
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// Non-virtual navigation: EF6 does not lazy-load it, so read it after Include or once the
        /// document is already tracked.
        /// </summary>
        [ForeignKey("FK_DocumentoValutazioneRischio")]
        public DocumentoValutazioneRischio DocumentoValutazioneRischio
        {
            get { return _documentoValutazioneRischio; }
            set
            {
                _documentoValutazioneRischio = value;
                OnPropertyChanged(this.NameOf(p => p.DocumentoValutazioneRischio));
            }
        }
        private DocumentoValutazioneRischio _documentoValutazioneRischio;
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

        #region Campi

        /// <summary>
        /// NotMapped keeps Selezionata out of the table; its value is lost on reload and starts
        /// false for each object.
        /// </summary>
        [NotMapped]
        public bool Selezionata
        {
            get { return _selezionata; }
            set
            {
                _selezionata = value;
                OnPropertyChanged(this.NameOf(p => p.Selezionata));
            }
        }
        private bool _selezionata;

        #endregion

        #region Metodi

        /// <summary>
        /// Tests the field _descrizione directly, which holds the same value the descrizione getter
        /// returns.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(_descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            return true;
        }
        #endregion

        #region Navigazione
        public virtual ObservableCollection<mansioni_elenco_competenze> LstCompetenze { get; set; }
        public virtual ObservableCollection<mansioni_elenco_attivita> LstAttivita { get; set; }
        public virtual ObservableCollection<mansioni_elenco_incarichi> LstIncarichi { get; set; }
        public virtual ObservableCollection<mansioni_elenco_rischi> LstRischi { get; set; }
        public virtual ObservableCollection<mansioni_elenco_corsi> LstCorsi { get; set; }

        #endregion
    }

}
