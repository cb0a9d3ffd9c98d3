/*
 * Describes one exam type with a description and an active flag, checked by IsValid before it is
 * accepted. Unlike the document-scoped rows nearby, its constructor reads no shared state and only
 * turns attivo on through the notifying setter.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Catalogue entry for a type of medical exam. Like visite_mediche it is not tied to a
    /// risk-evaluation document. New exams start active.
    /// </summary>
    [Table("esame")]
    public class esame : EntityBaseClass
    {
        public esame()
        {
            // This default applies to objects created in code; rows loaded by Entity Framework
            // then receive their stored value, which may be false.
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

        public bool IsValid()
        {
            // Null, empty and blank input all fail: null, "" and "   " each show the message and
            // return false, while any text with a visible character passes.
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
