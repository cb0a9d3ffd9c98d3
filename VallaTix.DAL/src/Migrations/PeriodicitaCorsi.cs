/*
 * Up and Down are both empty, so this migration changes no schema.
 */
namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class PeriodicitaCorsi : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
