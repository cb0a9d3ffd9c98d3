/*
 * Employee entity for WPF editing. Personal and employment fields raise PropertyChanged, while the
 * work site, qualification and education columns are plain ints that back navigation properties.
 * The constructor marks the employee active and creates empty collections for competences, duties
 * and assignments. IsValid requires matricola, cognome and nome in that order and warns about the
 * first one missing. DisplayName and IsSelected exist only for the UI.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;
using EVNODOR.WPFUtils.ExtensionMethods;
using System.Collections.ObjectModel;

namespace VallaTix.DAL.Model
{
    [Table("dipendenti")]
    public class dipendenti : EntityBaseClass
    {
        public dipendenti() {
            // Collections start empty rather than null, so forms can add rows to a new employee
            // before it is stored.
            attivo = true; CompetenzeDipendente = new ObservableCollection<dipendenti_elenco_competenze>();
            MansioniDipendente = new ObservableCollection<assegnazione_mansione>();
            IncarichiDipendente = new ObservableCollection<assegnazione_incarico>();
        }

        [System.ComponentModel.DataAnnotations.Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        string _matricola; public string matricola { get { return _matricola; } set { _matricola = value; OnPropertyChanged(this.NameOf(p => p.matricola)); } }
        string _nome; public string nome { get { return _nome; } set { _nome = value; OnPropertyChanged(this.NameOf(p => p.nome)); } }
        string _cognome; public string cognome { get { return _cognome; } set { _cognome = value; OnPropertyChanged(this.NameOf(p => p.cognome)); } }
        DateTime? _data_nascita; public DateTime? data_nascita { get { return _data_nascita; } set { _data_nascita = value; OnPropertyChanged(this.NameOf(p => p.data_nascita)); } }
        DateTime? _data_assunzione; public DateTime? data_assunzione { get { return _data_assunzione; } set { _data_assunzione = value; OnPropertyChanged(this.NameOf(p => p.data_assunzione)); } }
        /// <summary>
        /// The three nullable ints hold the foreign keys for SitoLavoro, QualificaDipendente and
        /// TitoloStudio. Null means no linked row, and setting them raises no PropertyChanged.
        /// </summary>
        public int? sito_lavoro { get; set; }
        public int? qualifica { get; set; }
        bool _attivo; public bool attivo { get { return _attivo; } set { _attivo = value; OnPropertyChanged(this.NameOf(p => p.attivo)); } }
        DateTime? _data_dimissioni; public DateTime? data_dimissioni { get { return _data_dimissioni; } set { _data_dimissioni = value; OnPropertyChanged(this.NameOf(p => p.data_dimissioni)); } }
        public int? titolo_studio { get; set; }

        [ForeignKey("sito_lavoro")]
        public virtual siti SitoLavoro { get; set; }
        [ForeignKey("qualifica")]
        public virtual qualifiche QualificaDipendente { get; set; }
        [ForeignKey("titolo_studio")]
        public virtual titoli_studio TitoloStudio { get; set; }
        public virtual ObservableCollection<dipendenti_elenco_competenze> CompetenzeDipendente { get; set; }
        public virtual ObservableCollection<assegnazione_mansione> MansioniDipendente { get; set; }
        public virtual ObservableCollection<assegnazione_incarico> IncarichiDipendente { get; set; }

        /// <summary>
        /// Checks run matricola, then cognome, then nome; a blank or whitespace-only value shows
        /// one warning and returns false without checking the rest.
        /// </summary>
        public bool IsValid() {
            if (string.IsNullOrWhiteSpace(matricola)) { ShowExclamation("Inserire la matricola"); return false; }
            if (string.IsNullOrWhiteSpace(cognome)) { ShowExclamation("Inserire il cognome"); return false; }
            if (string.IsNullOrWhiteSpace(nome)) { ShowExclamation("Inserire il nome"); return false; }
            return true;
        }
        /// <summary>
        /// Surname then name, separated by a space; for example, cognome "A" and nome "B" give "A
        /// B". No change notice is raised for it when either part changes.
        /// </summary>
        [NotMapped]
        public string DisplayName { get { return string.Format("{0} {1}", cognome, nome); } }
        bool _isSelected; [NotMapped]
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; OnPropertyChanged(this.NameOf(p => p.IsSelected)); } }
    }
}
