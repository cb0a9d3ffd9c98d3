/*
 * Entity for the incarichi table: besides name, description, notes and an active flag, it carries
 * a required link to a DocumentoValutazioneRischio and two collections of link rows for competenze
 * and corsi. The constructor fills in defaults, including the document key taken from
 * ModelGlobals, and each mapped setter raises OnPropertyChanged. IsValid requires only a non-blank
 * nome.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    [Table("incarichi")]
    public class incarichi:EntityBaseClass
    {
        public incarichi()
        {
            attivo = true;
            LstCompetenze = new ObservableCollection<incarichi_elenco_competenze>();
            LstCorsi=new ObservableCollection<incarichi_elenco_corsi>();
            // New objects join whichever document ModelGlobals reports as current when they are
            // constructed; when EF loads a row it runs this constructor too, then overwrites the
            // key with the stored value.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        /// <summary>
        /// Non-nullable, so every row needs a document; with cascade delete turned off in
        /// TELLEZAModel, that document cannot be deleted while this row references it.
        /// </summary>
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// Not virtual, so EF6 cannot lazy-load it; it stays null after a query unless it is loaded
        /// with Include or is already tracked.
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

        public string nome
        {
            get { return _nome; }
            set
            {
                _nome = value;
                OnPropertyChanged(this.NameOf(p => p.nome));
            }
        }
        private string _nome;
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

       
        #region Metodi

        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(nome))
            {
                ShowExclamation("Inserire il nome");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        public virtual ObservableCollection<incarichi_elenco_competenze> LstCompetenze { get; set; }
        public virtual ObservableCollection<incarichi_elenco_corsi> LstCorsi{ get; set; }
        #endregion
    }
}
