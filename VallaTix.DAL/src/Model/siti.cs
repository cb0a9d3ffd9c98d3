/*
 * Lookup entity with a description and an active flag, both notifying through OnPropertyChanged
 * when set; the constructor makes new instances active.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    [Table("siti")]
    public class siti : EntityBaseClass
    {
        public siti()
        {
            // Uses the setter, so a notification for attivo fires during construction, before
            // outside code can attach any handler.
            attivo = true;
        }
        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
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

        /// <summary>
        /// Blank means null, empty or whitespace; in that case the prompt goes to ShowExclamation
        /// and the method returns false.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            return true;
        }

        #endregion
    }
}
