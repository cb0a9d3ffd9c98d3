/*
 * Adds the SolaLetturaAbilitabile flag to adm_FeatureApplicative with every row defaulting to
 * false, then sets it to 1 for four features chosen by code; Down only drops the column.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class FeatureSolaLetturaAbilitabile : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.adm_FeatureApplicative", "SolaLetturaAbilitabile", c => c.Boolean(nullable: false, defaultValue: false));
            // Each update matches by CodiceFeature, so a code with no row updates nothing and
            // raises no error, and all other features stay at 0.
            Sql("update adm_FeatureApplicative set SolaLetturaAbilitabile = 1 where CodiceFeature = 'FOR.CaricaFormazioneViewModel'");
            Sql("update adm_FeatureApplicative set SolaLetturaAbilitabile = 1 where CodiceFeature = 'AN.CorsiViewModel'");
            Sql("update adm_FeatureApplicative set SolaLetturaAbilitabile = 1 where CodiceFeature = 'AN.Procedure'");
            Sql("update adm_FeatureApplicative set SolaLetturaAbilitabile = 1 where CodiceFeature = 'AN.DipendentiViewModel'");
        }
        
        public override void Down()
        {
            DropColumn("dbo.adm_FeatureApplicative", "SolaLetturaAbilitabile");
        }
    }
}
