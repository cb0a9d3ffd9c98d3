/*
 * Maps a medical visit type with a description and an active flag, both of which notify when set.
 * These are the rows that the visit link rows point to through visita.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("visite_mediche")]
    public class visite_mediche:EntityBaseClass
    {
        private string _descrizione;
        /// <summary>
        /// There is no constructor, so attivo starts false on a new instance.
        /// </summary>
        private bool _attivo;
        [Key,DatabaseGenerated(DatabaseGeneratedOption.Identity)]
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

        public bool attivo
        {
            get { return _attivo; }
            set
            {
                _attivo = value;
                OnPropertyChanged(this.NameOf(p => p.attivo));
            }
        }

        /// <summary>
        /// Rejects only a null, empty or whitespace description, which it reports through
        /// ShowExclamation.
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

    }

}
