/*
 * Maps one link row between a functional group and an adm_Utente, which gives a many-to-many
 * membership. Each row holds the two ids, and the ForeignKey attributes tie the navigation
 * properties to those ids.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;




namespace VallaTix.DAL.Model
{
    [Table("adm_GruppoFunzionaleUtenti")]
    public class adm_GruppoFunzionaleUtenti
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public int FK_GruppoFunzionale { get; set; }
        public int FK_Utente { get; set; }


        [ForeignKey("FK_GruppoFunzionale")]
        public virtual adm_GruppoFunzionale GruppoFunzionale { get; set; }

        [ForeignKey("FK_Utente")]
        public virtual adm_Utente Utente { get; set; }
    }

}
