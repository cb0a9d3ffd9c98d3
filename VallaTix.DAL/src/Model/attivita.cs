/*
 * Maps one row of the "attivita" table: the activity's description, notes and active flag, plus
 * its collections of link rows. Each edited column raises a change notification so bound screens
 * refresh. The constructor ties a new instance to whatever risk-assessment document ModelGlobals
 * reports as current at that moment. IsValid is the check to run before saving. It reports a
 * missing description through a message and returns false.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Work activity with its linked risks, skills, equipment, vehicles, workplaces, procedures and
    /// chemical products. New activities start active.
    /// </summary>
    [Table("attivita")]
    public class attivita : EntityBaseClass
    {
        public attivita()
        {
            attivo = true;
            // The link collections start empty rather than null, so code can add entries to an
            // activity that has never been saved without first creating the lists.
            LstRischi = new ObservableCollection<attivita_elenco_rischi>();
            LstCompetenze = new ObservableCollection<attivita_elenco_competenze>();
            LstAttrezzature = new ObservableCollection<attivita_elenco_attrezzature>();
            LstMezzi = new ObservableCollection<attivita_elenco_mezzi>();
            LstLuoghi = new ObservableCollection<attivita_elenco_luoghi>();
            LstProcedure = new ObservableCollection<attivita_elenco_procedure>();
            LstProdottiChimici = new ObservableCollection<attivita_elenco_prodotti_chimici>();
            // The document id is copied once, at construction. If the current document changes
            // later, activities already created keep the old id.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        /// <summary>
        /// The id is assigned by the database, so it stays 0 until the row is saved. The view model
        /// relies on that 0 to tell a new activity from a stored one.
        /// </summary>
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
        /// Screen selection state only. It is never stored.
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

        public bool IsValid()
        {
            // Whitespace-only text also fails here: a description of "   " counts as missing and
            // shows the message.
            if (string.IsNullOrWhiteSpace(descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        public virtual ObservableCollection<attivita_elenco_rischi> LstRischi { get; set; }
        public virtual ObservableCollection<attivita_elenco_competenze> LstCompetenze { get; set; }
        public virtual ObservableCollection<attivita_elenco_attrezzature> LstAttrezzature { get; set; }
        public virtual ObservableCollection<attivita_elenco_mezzi> LstMezzi { get; set; }
        public virtual ObservableCollection<attivita_elenco_luoghi> LstLuoghi { get; set; }
        public virtual ObservableCollection<attivita_elenco_procedure> LstProcedure { get; set; }
        public virtual ObservableCollection<attivita_elenco_prodotti_chimici> LstProdottiChimici { get; set; }
        #endregion
    }
}
