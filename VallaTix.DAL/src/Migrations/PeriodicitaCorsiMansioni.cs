/*
 * Adds a required integer Periodicita column to dbo.mansioni_elenco_corsi, and drops it on Down.
 */
namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class PeriodicitaCorsiMansioni : DbMigration
    {
        public override void Up()
        {
            // No default is given, so the value that existing rows receive is left to the database
            // provider.
            AddColumn("dbo.mansioni_elenco_corsi", "Periodicita", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.mansioni_elenco_corsi", "Periodicita");
        }
    }
}
