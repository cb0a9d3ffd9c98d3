/*
 * Entity for one scheduled date of a corsi row: fk_corso holds the corsi key, data the date and
 * note free text, with data and note raising OnPropertyChanged when set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    [Table("programmazione_corsi")]
    public class programmazione_corsi:EntityBaseClass
    {
        public programmazione_corsi()
        {
            // Defaults to the local current date and time, time of day included, not just today's
            // date.
            data=DateTime.Now;
        }

        #region campi tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int fk_corso { get; set; }
        public DateTime data
        {
            get { return _data; }
            set
            {
                _data = value;
                OnPropertyChanged(this.NameOf(p=>p.data));
            }
        }

        private DateTime _data;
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

        #endregion

        #region Navigazione

        [ForeignKey("fk_corso")]
        public virtual corsi Corso { get; set; }

        #endregion

        #region Metodi
        /// <summary>
        /// Always returns true; no field is checked.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        #endregion

    }
}
