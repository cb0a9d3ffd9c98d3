/*
 * Adds a nullable text column PercorsoAllegato to dbo.evento_formazione_elenco_allegati on
 * upgrade, and drops it along with its values on downgrade.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AllegatiPercorsoEventoFormazione : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.evento_formazione_elenco_allegati", "PercorsoAllegato", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.evento_formazione_elenco_allegati", "PercorsoAllegato");
        }
    }
}
