/*
 * Both steps are empty, so applying or reverting this migration leaves the schema unchanged.
 */
namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class PeriodicitaAnniMesiGiorni : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
