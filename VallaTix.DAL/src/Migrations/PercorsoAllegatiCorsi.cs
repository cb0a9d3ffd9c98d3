/*
 * Adds a nullable text column PercorsoAllegato to dbo.allegati_corsi, and Down drops it again,
 * losing any values stored there.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PercorsoAllegatiCorsi : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.allegati_corsi", "PercorsoAllegato", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.allegati_corsi", "PercorsoAllegato");
        }
    }
}
