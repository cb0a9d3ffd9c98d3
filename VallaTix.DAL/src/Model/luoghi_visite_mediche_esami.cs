/*
 * Lookup entity holding a description and an active flag, each setter raising OnPropertyChanged;
 * new instances start active. IsValid passes a prompt to ShowExclamation and returns false when
 * descrizione is null, empty or only whitespace.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    [Table("luoghi_visite_mediche_esami")]
    public class luoghi_visite_mediche_esami : EntityBaseClass
    {
        public luoghi_visite_mediche_esami()
        {
            // Goes through the property setter, so construction itself already calls
            // OnPropertyChanged for attivo.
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
        /// Reads descrizione through the getter; for example, "  " fails and " a " passes.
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
