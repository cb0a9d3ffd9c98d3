/*
 * Entity for the DocumentoValutazioneRischio table, holding a name, a validity range and two
 * flags; each mapped setter stores its value, then calls OnPropertyChanged with the name NameOf
 * gives for that property. Both dates start at DateTime.MinValue, which IsValid reads as "not
 * entered". IsValid tests the name, the start date and the end date in that order, passing an
 * Italian prompt to ShowExclamation and returning false at the first gap.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;

namespace VallaTix.DAL.Model
{
    [Table("DocumentoValutazioneRischio")]
    public class DocumentoValutazioneRischio:EntityBaseClass
    {
        #region Campi Tabella
        /// <summary>
        /// The database fills id on insert; a new instance holds 0 until it is saved.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public string Nome
        {
            get { return _nome; }
            set
            {
                _nome = value;
                OnPropertyChanged(this.NameOf(p => p.Nome));
            }
        }

        private string _nome;

        public DateTime InizioValidita
        {
            get { return _inizioValidita; }
            set
            {
                _inizioValidita = value;
                OnPropertyChanged(this.NameOf(p => p.InizioValidita));
            }
        }
        /// <summary>
        /// MinValue is the unset marker IsValid tests, so assigning MinValue explicitly also counts
        /// as missing.
        /// </summary>
        private DateTime _inizioValidita=DateTime.MinValue;

        public DateTime FineValidita
        {
            get { return _fineValidita; }
            set
            {
                _fineValidita = value;
                OnPropertyChanged(this.NameOf(p => p.FineValidita));
            }
        }
        private DateTime _fineValidita=DateTime.MinValue;

        public bool Bloccato
        {
            get { return _bloccato; }
            set
            {
                _bloccato = value;
                OnPropertyChanged(this.NameOf(p => p.Bloccato));
            }
        }
        private bool _bloccato;
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                _isDeleted = value;
                OnPropertyChanged(this.NameOf(p => p.IsDeleted));
            }
        }

        private bool _isDeleted;
        #endregion

        #region Metodi

        /// <summary>
        /// Only presence is checked: start and end are not compared, so any two set dates pass, and
        /// a whitespace-only name fails before the dates are looked at.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(_nome))
            {
                ShowExclamation("Inserire il nome");
                return false;
            }
            if (_inizioValidita == DateTime.MinValue)
            {
                ShowExclamation("Inserire la data di inizio validità");
                return false;
            }
            if (_fineValidita == DateTime.MinValue)
            {
                ShowExclamation("Inserire la data di fine validità");
                return false;
            }
            return true;
        }

        #endregion
    }
}
