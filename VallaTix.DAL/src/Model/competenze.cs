/*
 * Maps a competence row with a name, a description and an active flag, each kept in a backing
 * field whose setter calls OnPropertyChanged. New instances start active, and IsValid accepts any
 * entity whose name is not blank.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("competenze")]
    public class competenze:EntityBaseClass
    {
        private string _nome;
        private string _descrizione;
        private bool _attivo;
        /// <summary>
        /// Sets attivo through its setter, so a notification is raised during construction.
        /// </summary>
        public competenze()
        {
            attivo = true;
        }
        [Key,DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public string nome
        {
            get { return _nome; }
            set
            {
                _nome = value;
                OnPropertyChanged(this.NameOf(p => p.nome));
            }
        }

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
        /// Only nome is required: a null, empty or whitespace name calls ShowExclamation and
        /// returns false, while descrizione may hold anything.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(nome))
            {
                ShowExclamation("Inserire il nome");
                return false;
            }
            return true;
        }
    }

}
