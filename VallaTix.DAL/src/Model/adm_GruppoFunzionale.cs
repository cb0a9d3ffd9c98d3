/*
 * Maps the adm_GruppoFunzionale table: a named group whose features and users are held in two
 * collections of link entities, adm_GruppoFunzionaleFunzioanlita and adm_GruppoFunzionaleUtenti,
 * each of which points back to the group by FK_GruppoFunzionale.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("adm_GruppoFunzionale")]
    public class adm_GruppoFunzionale
    {

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string NomeGruppo { get; set; }



        public virtual ObservableCollection<adm_GruppoFunzionaleFunzioanlita> LstFunzionalita { get; set; }
        public virtual ObservableCollection<adm_GruppoFunzionaleUtenti> LstUtenti { get; set; }
    }



}
