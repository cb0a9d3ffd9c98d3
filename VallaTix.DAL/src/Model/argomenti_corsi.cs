/*
 * Maps a course topic row tied to a corsi row by fk_corso and to a tipi_corso row by fk_tipo. The
 * periodicity (years, months, days) and the four cost values can each be marked as inherited. When
 * the matching flag is set true, its setter clears those values. The read-only PeriodicitaEnabled
 * and CostiEnabled properties are not stored and report the opposite of each flag. Every editable
 * property setter calls OnPropertyChanged with its own name, and each flag setter also reports its
 * dependent Enabled property.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;

namespace VallaTix.DAL.Model
{
    [Table("argomenti_corsi")]
    public class argomenti_corsi: EntityBaseClass
    {
        /// <summary>
        /// Defaults a new topic to active, with its own periodicity and inherited costs.
        /// costi_ereditati is set through its setter, so the four cost fields are set to null (they
        /// already are) and notifications are raised during construction. descrizione starts as a
        /// single space rather than null.
        /// </summary>
        public argomenti_corsi()
        {
            this.attivo = true;
            this.periodicita_ereditata = false;
            this.costi_ereditati = true;
            this.descrizione = " ";
        }
        
        public int id { get; set; }

        private string _nome;
        public string nome
        {
            get { return _nome; }
            set
            {
                _nome = value;
                OnPropertyChanged(this.NameOf(p => p.nome));
            }
        }

        private string _descrizione;

        public string descrizione
        {
            get { return _descrizione; }
            set
            {
                _descrizione = value;
                OnPropertyChanged(this.NameOf(p => p.descrizione));
            }
        }

        public int fk_corso { get; set; }
        public int fk_tipo { get; set; }

        private bool _attivo;

        public bool attivo
        {
            get { return _attivo; }
            set
            {
                _attivo = value;
                OnPropertyChanged(this.NameOf(p => p.attivo));
            }
        }

        private int? _periodicitaAnni;

        /// <summary>
        /// Periodicità di ripetizione dell'argomento del corso
        /// </summary>
        public int? periodicitaAnni
        {
            get { return _periodicitaAnni; }
            set
            {
                _periodicitaAnni = value;
                OnPropertyChanged(this.NameOf(p => p.periodicitaAnni));
            }
        }

        private int? _periodicitaMesi;

        public int? PeriodicitaMesi
        {
            get { return _periodicitaMesi; }
            set
            {
                _periodicitaMesi = value;
                OnPropertyChanged(this.NameOf(p => p.PeriodicitaMesi));
            }
        }

        private int? _periodicitaGiorni;

        public int? PeriodicitaGiorni
        {
            get { return _periodicitaGiorni; }
            set
            {
                _periodicitaGiorni = value;
                OnPropertyChanged(this.NameOf(p => p.PeriodicitaGiorni));
            }
        }

        private bool _periodicita_ereditata;

        public bool periodicita_ereditata
        {
            get { return _periodicita_ereditata; }
            set
            {
                _periodicita_ereditata = value;
                // Setting the flag true wipes any periodicity entered so far. For example, with
                // periodicitaAnni = 2 and PeriodicitaMesi = 6, setting it true leaves all three
                // values null, and each setter raises its own notification. Setting it false
                // restores nothing, and the values stay null until entered again.
                if (value)
                {
                    periodicitaAnni = null;
                    PeriodicitaMesi = null;
                    PeriodicitaGiorni = null;
                }
                OnPropertyChanged(this.NameOf(p => p.periodicita_ereditata));
                // PeriodicitaEnabled is computed from this flag and has no setter to announce its
                // own change, so the notification has to be raised here.
                OnPropertyChanged(this.NameOf(p => p.PeriodicitaEnabled));
            }
        }


        private bool _costi_ereditati;
        public bool costi_ereditati
        {
            get { return _costi_ereditati; }
            set
            {
                _costi_ereditati = value;
                // As with the periodicity flag, true clears costo_interno, costo_tot,
                // costo_unitario and costi_indiretti, and false leaves them as they are.
                if (value)
                {
                    costo_interno = null;
                    costo_tot = null;
                    costo_unitario = null;
                    costi_indiretti = null;
                }
                OnPropertyChanged(this.NameOf(p => p.costi_ereditati));
                // CostiEnabled is derived from this flag, so its notification is raised here for
                // the same reason.
                OnPropertyChanged(this.NameOf(p => p.CostiEnabled));
            }
        }

        private double? _costo_tot;

        public double? costo_tot
        {
            get { return _costo_tot; }
            set
            {
                _costo_tot = value;
                OnPropertyChanged(this.NameOf(p => p.costo_tot));
            }
        }

        private double? _costo_unitario;

        public double? costo_unitario
        {
            get { return _costo_unitario; }
            set
            {
                _costo_unitario = value;
                OnPropertyChanged(this.NameOf(p => p.costo_unitario));
            }
        }

        private double? _costi_indiretti;

        public double? costi_indiretti
        {
            get { return _costi_indiretti; }
            set
            {
                _costi_indiretti = value;
                OnPropertyChanged(this.NameOf(p => p.costi_indiretti));
            }
        }

        private double? _costo_interno;

        public double? costo_interno
        {
            get { return _costo_interno; }
            set
            {
                _costo_interno = value;
                OnPropertyChanged(this.NameOf(p => p.costo_interno));
            }
        }


        [ForeignKey("fk_tipo")]
        public virtual tipi_corso TipoCorso { get; set; }

        [ForeignKey("fk_corso")]
        public virtual corsi Corso { get; set; }


        /// <summary>
        /// Valida l'entità
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Only the first failing check is reported: a blank nome shows one message, and the
            // type is then not checked. The type check looks at the TipoCorso navigation object,
            // not at fk_tipo, so an entity with only the id set and no loaded object fails.
            var ret = true;
            if (string.IsNullOrWhiteSpace(nome))
            {
                ShowExclamation("Inserire il nome");
                ret = false;
            }
            else if (TipoCorso == null)
            {
                ShowExclamation("Selezionare il tipo di argomento");
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Not stored; it is the negation of periodicita_ereditata and is announced by that flag's
        /// setter, since it has no setter of its own.
        /// </summary>
        [NotMapped]
        public bool PeriodicitaEnabled
        {
            get { return !periodicita_ereditata; }
        }
        [NotMapped]
        public bool CostiEnabled
        {
            get { return !costi_ereditati; }
        }
        /// <summary>
        /// Not stored, and it raises no notification, so a change made from code is not announced.
        /// </summary>
        [NotMapped]
        public bool IsSelected { get; set; }
}
}
