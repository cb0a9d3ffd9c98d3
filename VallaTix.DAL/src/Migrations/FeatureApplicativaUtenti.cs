/*
 * Adds a non-nullable IsDeleted flag to adm_Utente and registers a user-management feature under
 * the 'AUT' module; Down removes both.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class FeatureApplicativaUtenti : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.adm_Utente", "IsDeleted", c => c.Boolean(nullable: false));

            // The INSERT names no columns, so its values are matched by position to the column
            // order of adm_FeatureApplicative, and the subquery supplies the ID of the 'AUT'
            // module.
            Sql("INSERT INTO [dbo].[adm_FeatureApplicative] VALUES ((Select ID from [adm_ModuliApplicativi] where [CodiceModulo] = 'AUT'), 'AUTH.Utenti', 'Utenti', 'VallaTix.WPF.ViewModel.Autorizzazioni.UtentiViewModel')");
        }
        
        public override void Down()
        {
            DropColumn("dbo.adm_Utente", "IsDeleted");
            Sql("DELETE FROM [dbo].[adm_FeatureApplicative] WHERE FK_Modulo = (Select ID from [adm_ModuliApplicativi] where [CodiceModulo] = 'AUT') AND CodiceFeature = 'AUTH.Utenti'");
        }
    }
}
