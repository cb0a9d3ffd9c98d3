/*
 * Registers the functional-groups feature row under the 'AUT' module; Down deletes the row matched
 * by that module and feature code.
 */
namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class FeatureGruppi : DbMigration
    {
        public override void Up()
        {
            // This is the same positional INSERT as the user feature, so its values must follow
            // the table's column order.
            Sql("INSERT INTO [dbo].[adm_FeatureApplicative] VALUES ((Select ID from [adm_ModuliApplicativi] where [CodiceModulo] = 'AUT'), 'AUTH.GruppiFunzionali', 'Gruppi Funzionali', 'VallaTix.WPF.ViewModel.Autorizzazioni.GruppiFunzionaliViewModel')");
        }
        
        public override void Down()
        {
            Sql("DELETE FROM [dbo].[adm_FeatureApplicative] WHERE FK_Modulo = (Select ID from [adm_ModuliApplicativi] where [CodiceModulo] = 'AUT') AND CodiceFeature = 'AUTH.GruppiFunzionali'");
        }
    }
}
