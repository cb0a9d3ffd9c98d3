/*
 * Lookup entity with a description and an active flag that starts true; these are plain
 * auto-properties, so unlike siti no change notification is raised when they are set.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace VallaTix.DAL.Model
{
    [Table("qualifiche")]
    public class qualifiche : EntityBaseClass
    {
        public qualifiche()
        {
            attivo = true;
        }
        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public string descrizione { get; set; }
        public bool attivo { get; set; }
        #endregion

        #region Metodi
        /// <summary>
        /// When descrizione is null, empty or whitespace, passes a prompt to ShowExclamation and
        /// returns false.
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
