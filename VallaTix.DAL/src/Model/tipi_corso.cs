/*
 * Lookup entity for the tipi_corso table: a description and an active flag, each setter storing
 * the value and then calling OnPropertyChanged with the name NameOf gives; new instances start
 * active.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    [Table("tipi_corso")]
    public class tipi_corso:EntityBaseClass
    {
        public tipi_corso()
        {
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
                OnPropertyChanged(this.NameOf(o => o.descrizione));
            }
        }

        private string _descrizione;
        public bool attivo
        {
            get { return _attivo; }
            set
            {
                _attivo = value;
                OnPropertyChanged(this.NameOf(o => o.attivo));
            }
        }
        private bool _attivo;

        #endregion

        #region Public methods

        /// <summary>
        /// Fails only when descrizione is null, empty or whitespace, after passing a prompt to
        /// ShowExclamation; attivo is not checked, so an inactive row with a description is valid.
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
