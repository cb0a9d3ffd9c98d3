/*
 * Maps one link row between a feature and a functional group, so one group can hold many features
 * and one feature can belong to many groups. The SolaLettura flag is stored on the pairing, so the
 * same feature can carry a different value in each group.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("adm_GruppoFunzionaleFunzioanlita")]
    public class adm_GruppoFunzionaleFunzioanlita
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public int FK_Funzioanlita { get; set; }
        public int FK_GruppoFunzionale { get; set; }
        public bool SolaLettura { get; set; }



        [ForeignKey("FK_Funzioanlita")]
        public virtual adm_FeatureApplicative Funzionalita { get; set; }

        [ForeignKey("FK_GruppoFunzionale")]
        public virtual adm_GruppoFunzionale GruppoFunzionale { get; set; }
    }



}
