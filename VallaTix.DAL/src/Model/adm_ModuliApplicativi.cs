/*
 * Maps the adm_ModuliApplicativi table: a module record with a code, a title and an assembly name,
 * plus the features that point to it through their FK_Modulo column. It has no validation or
 * change notification.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;

namespace VallaTix.DAL.Model
{
    [Table("adm_ModuliApplicativi")]
    public class adm_ModuliApplicativi
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string CodiceModulo { get; set; }
        public string Titolo { get; set; }
        public string AssemblyName { get; set; }


        public virtual IList<adm_FeatureApplicative> LstFeatureApplicative { get; set; }
    }


}
