/*
 * Adds a non-nullable SolaLettura flag to the group-to-feature link table; its default of false
 * gives every existing link the value false.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class FeatureGruppoSolaLettura : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.adm_GruppoFunzionaleFunzioanlita", "SolaLettura", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.adm_GruppoFunzionaleFunzioanlita", "SolaLettura");
        }
    }
}
