/*
 * Training event entity whose dates, duration, minutes reference, planned and actual costs and
 * comments raise PropertyChanged for WPF binding. The event owns collections of attachments,
 * topics, courses, employees and teachers. The constructor gives a new event the current time as
 * start and end, a one-hour duration and empty collections. ElencoCorsi and ElencoArgomenti are
 * unmapped read-only strings that join the linked courses or topics one per line for display, and
 * IsValid accepts every event.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("evento_formazione")]
    public class evento_formazione : EntityBaseClass
    {
        public evento_formazione() {
            DaEliminare = false;
            // Both dates come from separate DateTime.Now calls, so data_fine may be marginally
            // later than data_inizio.
            data_inizio = DateTime.Now; data_fine = DateTime.Now; durata_ore = 1;
            Allegati = new ObservableCollection<evento_formazione_elenco_allegati>(); Corsi = new ObservableCollection<evento_formazione_elenco_corsi>();
            Dipendenti = new ObservableCollection<evento_formazione_elenco_dipendenti>(); Docenti = new ObservableCollection<evento_formazione_elenco_docenti>();
            Argomenti = new ObservableCollection<evento_formazione_elenco_argomenti>();
        }

        [Key][DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        DateTime? _data_inizio; public DateTime? data_inizio { get { return _data_inizio; } set { _data_inizio = value; OnPropertyChanged(this.NameOf(p => p.data_inizio)); } }
        DateTime? _data_fine; public DateTime? data_fine { get { return _data_fine; } set { _data_fine = value; OnPropertyChanged(this.NameOf(p => p.data_fine)); } }
        double? _durata_ore; public double? durata_ore { get { return _durata_ore; } set { _durata_ore = value; OnPropertyChanged(this.NameOf(p => p.durata_ore)); } }
        string _riferimento_verbale; public string riferimento_verbale { get { return _riferimento_verbale; } set { _riferimento_verbale = value; OnPropertyChanged(this.NameOf(p => p.riferimento_verbale)); } }
        double? _costo_tot_previsto; public double? costo_tot_previsto { get { return _costo_tot_previsto; } set { _costo_tot_previsto = value; OnPropertyChanged(this.NameOf(p => p.costo_tot_previsto)); } }
        double? _costo_tot_reale; public double? costo_tot_reale { get { return _costo_tot_reale; } set { _costo_tot_reale = value; OnPropertyChanged(this.NameOf(p => p.costo_tot_reale)); } }
        double? _costo_unitario_previsto; public double? costo_unitario_previsto { get { return _costo_unitario_previsto; } set { _costo_unitario_previsto = value; OnPropertyChanged(this.NameOf(p => p.costo_unitario_previsto)); } }
        double? _costo_unitario_reale; public double? costo_unitario_reale { get { return _costo_unitario_reale; } set { _costo_unitario_reale = value; OnPropertyChanged(this.NameOf(p => p.costo_unitario_reale)); } }
        double? _costi_indiretti; public double? costi_indiretti { get { return _costi_indiretti; } set { _costi_indiretti = value; OnPropertyChanged(this.NameOf(p => p.costi_indiretti)); } }
        double? _costo_interno; public double? costo_interno { get { return _costo_interno; } set { _costo_interno = value; OnPropertyChanged(this.NameOf(p => p.costo_interno)); } }
        string _commenti; public string commenti { get { return _commenti; } set { _commenti = value; OnPropertyChanged(this.NameOf(p => p.commenti)); } }
        /// <summary>
        /// sede is the foreign key behind SedeCorso and raises no notification; as a non-nullable
        /// int it reads 0 until set.
        /// </summary>
        public int sede { get; set; }

        bool _isDeleted;
        public bool IsDeleted { get { return _isDeleted; } set { _isDeleted = value; OnPropertyChanged(this.NameOf(p => p.IsDeleted)); } }

        [ForeignKey("sede")]
        public virtual luoghi_visite_mediche_esami SedeCorso { get; set; }

        public bool IsValid() {
            return true;
        }

        /// <summary>
        /// Unmapped flag held only in memory; the constructor sets it to false.
        /// </summary>
        [NotMapped]
        public bool DaEliminare { get; set; }

        /// <summary>
        /// Builds one line per linked course as "name - type description", putting CR LF before
        /// every line but the first. For example, two courses give "A - X\r\nB - Y", and no courses
        /// give an empty string. Each DettaglioCorso and its TipoCorso are dereferenced, so both
        /// must be non-null.
        /// </summary>
        [NotMapped]
        public string ElencoCorsi {
            get { string elenco = string.Empty; foreach (evento_formazione_elenco_corsi d in Corsi) { if (!string.IsNullOrWhiteSpace(elenco)) elenco += "\r\n"; elenco += string.Format("{0} - {1}", d.DettaglioCorso.nome, d.DettaglioCorso.TipoCorso.descrizione); } return elenco; }
        }
        /// <summary>
        /// Joins topic names the same way, and each link's Argomento must be non-null. While the
        /// accumulated text is still blank, for example after a leading topic with a null or blank
        /// name, the next topic is appended without a line break.
        /// </summary>
        [NotMapped]
        public string ElencoArgomenti
        {
            get { string elenco = string.Empty; foreach (evento_formazione_elenco_argomenti d in Argomenti) { if (!string.IsNullOrWhiteSpace(elenco)) elenco += "\r\n"; elenco += string.Format("{0}", d.Argomento.nome); } return elenco; }
        }

        public virtual ObservableCollection<evento_formazione_elenco_allegati> Allegati { get; set; }
        public virtual ObservableCollection<evento_formazione_elenco_argomenti> Argomenti { get; set; }
        public virtual ObservableCollection<evento_formazione_elenco_corsi> Corsi { get; set; }
        public virtual ObservableCollection<evento_formazione_elenco_dipendenti> Dipendenti { get; set; }
        public virtual ObservableCollection<evento_formazione_elenco_docenti> Docenti { get; set; }
    }
}
