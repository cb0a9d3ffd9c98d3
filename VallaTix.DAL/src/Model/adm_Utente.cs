/*
 * Table-mapped user record with an identity key, name parts, login fields and its functional-group
 * links. It does not derive from EntityBaseClass, so its property changes raise no notifications.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("adm_Utente")]
    public class adm_Utente
    {
        [System.ComponentModel.DataAnnotations.Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string Cognome { get; set; }
        public string Nome { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public virtual IList<adm_GruppoFunzionaleUtenti> LstGruppiFunzionali { get; set; }

        /// <summary>
        /// This property is kept out of the table mapping, so a value set here lives only on the
        /// in-memory object.
        /// </summary>
        [NotMapped]
        public string PasswordPlainText { get; set; }

        public string Nominativo
        {
            get
            {
                return string.Format("{0} {1}", Cognome, Nome);
            }
        }
        public bool IsDeleted { get; set; }
    }
}
