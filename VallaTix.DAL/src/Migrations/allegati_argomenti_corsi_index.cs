/*
 * Entity Framework code-first migration whose Up and Down are empty, so applying or reverting it
 * changes no schema.
 */
namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class allegati_argomenti_corsi_index : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
