/*
 * Replaces the periodicita column of dbo.argomenti_corsi with three nullable integer columns for
 * years, months and days.
 */
namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class CheckDB_22062015 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.argomenti_corsi", "periodicitaAnni", c => c.Int());
            AddColumn("dbo.argomenti_corsi", "PeriodicitaMesi", c => c.Int());
            AddColumn("dbo.argomenti_corsi", "PeriodicitaGiorni", c => c.Int());
            // Existing periodicita values are discarded, not copied, and the new columns are null
            // on existing rows.
            DropColumn("dbo.argomenti_corsi", "periodicita");
        }
        
        public override void Down()
        {
        }
    }
}
