/*
 * Maps one row of the adm_FeatureApplicative table. Each row is a feature that belongs to one
 * adm_ModuliApplicativi row through FK_Modulo and reaches functional groups through
 * adm_GruppoFunzionaleFunzioanlita link rows. It only holds data and has no change notification or
 * validation.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("adm_FeatureApplicative")]
    public class adm_FeatureApplicative
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public int FK_Modulo { get; set; }
        public string CodiceFeature { get; set; }
        public string Nome { get; set; }
        public string Classe { get; set; }
        public bool SolaLetturaAbilitabile { get; set; }


        [ForeignKey("FK_Modulo")]
        public virtual adm_ModuliApplicativi Modulo { get; set; }
        public virtual IList<adm_GruppoFunzionaleFunzioanlita> LstGruppiFunzionali { get; set; }
    }



}
