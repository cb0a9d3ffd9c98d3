/*
 * Course entity bound to WPF forms, where each editable field raises PropertyChanged through
 * EntityBaseClass. The constructor prepares an active record with empty child collections for
 * attachments, topics and scheduling, so the UI can add items before the course is saved. IsValid
 * checks the required name and course type, shows a warning dialog on the first failure and
 * returns false. IsSelected is a UI-only flag excluded from the table mapping.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.ObjectModel;

namespace VallaTix.DAL.Model
{
    [Table("corsi")]
    public class corsi : EntityBaseClass
    {
        public corsi() {
            // New courses start active and hold a single space as description rather than null;
            // the three collections are non-null so code can add to them straight away.
            attivo = true; descrizione = " ";
            Allegati = new ObservableCollection<allegati_corsi>(); Argomenti = new ObservableCollection<argomenti_corsi>();
            Programmazione = new ObservableCollection<programmazione_corsi>();
        }

        [Key][DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        string _nome; public string nome { get { return _nome; } set { _nome = value;OnPropertyChanged(this.NameOf(p => p.nome)); } }
        string _descrizione; public string descrizione { get { return _descrizione; } set { _descrizione = value; OnPropertyChanged(this.NameOf(p => p.descrizione)); } }
        /// <summary>
        /// tipo raises no notification; it is the foreign-key column behind TipoCorso.
        /// </summary>
        public int tipo { get; set; }
        bool _attivo; public bool attivo { get { return _attivo; } set { _attivo = value; OnPropertyChanged(this.NameOf(p => p.attivo)); } }
        int? _periodicitaAnni; public int? periodicitaAnni { get { return _periodicitaAnni; } set { _periodicitaAnni = value; OnPropertyChanged(this.NameOf(p => p.periodicitaAnni)); } }
        int? _periodicitaMesi;
        public int? PeriodicitaMesi { get { return _periodicitaMesi; } set { _periodicitaMesi = value; OnPropertyChanged(this.NameOf(p => p.PeriodicitaMesi)); } }
        int? _periodicitaGiorni;
        public int? PeriodicitaGiorni { get { return _periodicitaGiorni; } set { _periodicitaGiorni = value; OnPropertyChanged(this.NameOf(p => p.PeriodicitaGiorni)); } }
        double? _costo_tot;
        public double? costo_tot { get { return _costo_tot; } set { _costo_tot = value; OnPropertyChanged(this.NameOf(p => p.costo_tot)); } }
        double? _costo_unitario;
        public double? costo_unitario { get { return _costo_unitario; } set { _costo_unitario = value; OnPropertyChanged(this.NameOf(p => p.costo_unitario)); } }
        double? _costi_indiretti;
        public double? costi_indiretti { get { return _costi_indiretti; } set { _costi_indiretti = value; OnPropertyChanged(this.NameOf(p => p.costi_indiretti)); } }
        double? _costo_interno;
        public double? costo_interno { get { return _costo_interno; } set { _costo_interno = value; OnPropertyChanged(this.NameOf(p => p.costo_interno)); } }

        bool _isDeleted;
        public bool IsDeleted { get { return _isDeleted; } set { _isDeleted = value; OnPropertyChanged(this.NameOf(p => p.IsDeleted)); } }

        /// <summary>
        /// Links to the course type through the tipo column. IsValid checks this navigation
        /// property, not tipo, so a form must set TipoCorso itself.
        /// </summary>
        [ForeignKey("tipo")]
        public virtual tipi_corso TipoCorso { get; set; }
        public virtual ObservableCollection<allegati_corsi> Allegati { get; set; }
        public virtual ObservableCollection<argomenti_corsi> Argomenti { get; set; }
        public virtual ObservableCollection<programmazione_corsi> Programmazione { get; set; }

        /// <summary>
        /// Stops at the first failing rule, so only one message appears per call; a whitespace-only
        /// name counts as missing.
        /// </summary>
        public bool IsValid() {
            if (string.IsNullOrWhiteSpace(nome)) { ShowExclamation("Inserire il nome"); return false; }
            if (TipoCorso == null) { ShowExclamation("Selezionare il tipo di corso"); return false; }
            return true;
        }

        bool _isSelected; [NotMapped]
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; OnPropertyChanged(this.NameOf(p => p.IsSelected)); } }
    }
}
