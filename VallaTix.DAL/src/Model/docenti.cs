/*
 * Teacher entity with notifying name, surname, active flag and notes. New instances start active.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("docenti")]
    public class docenti : EntityBaseClass
    {
        public docenti() { attivo = true; }
        [System.ComponentModel.DataAnnotations.Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        string _nome; public string nome { get { return _nome; } set { _nome = value; OnPropertyChanged(this.NameOf(p => p.nome)); } }
        string _cognome; public string cognome { get { return _cognome; } set { _cognome = value; OnPropertyChanged(this.NameOf(p => p.cognome)); } }
        bool _attivo; public bool attivo { get { return _attivo; } set { _attivo = value; OnPropertyChanged(this.NameOf(p => p.attivo)); } }
        string _note; public string note { get { return _note; } set { _note = value; OnPropertyChanged(this.NameOf(p => p.note)); } }
        /// <summary>
        /// Surname is checked before name, and whitespace-only values count as blank; the first
        /// failure shows a warning and returns false.
        /// </summary>
        public bool IsValid() {
            if (string.IsNullOrWhiteSpace(cognome)) { ShowExclamation("Inserire il cognome"); return false; }
            if (string.IsNullOrWhiteSpace(nome)) { ShowExclamation("Inserire il nome"); return false; }
            return true;
        }
        /// <summary>
        /// UI-only selection flag excluded from the table mapping; its setter only stores the
        /// value.
        /// </summary>
        bool _isSelected; [NotMapped]
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; } }
    }
}
