/*
 * Lookup entity with an auto-property description and active flag, the latter true for new
 * instances; setting either raises no OnPropertyChanged call.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace VallaTix.DAL.Model
{
    [Table("titoli_studio")]
    public class titoli_studio : EntityBaseClass
    {
        public titoli_studio()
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
        /// A null, empty or whitespace descrizione makes it pass a prompt to ShowExclamation and
        /// return false.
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
