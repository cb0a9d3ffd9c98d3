/*
 * Adds a non-nullable IsDeleted boolean column to dbo.corsi, and Down removes it again.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CorsiIsDeleted_29072014 : DbMigration
    {
        public override void Up()
        {
            // The false default gives existing rows a value, so the not-null column can be added.
            AddColumn("dbo.corsi", "IsDeleted", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.corsi", "IsDeleted");
        }
    }
}
