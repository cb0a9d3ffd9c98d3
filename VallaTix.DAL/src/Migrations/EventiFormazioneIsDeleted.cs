/*
 * Adds a non-null IsDeleted column to dbo.evento_formazione, and drops it on Down.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class EventiFormazioneIsDeleted : DbMigration
    {
        public override void Up()
        {
            // Existing rows get the false default, which lets the non-null column be added to a
            // table that already holds rows.
            AddColumn("dbo.evento_formazione", "IsDeleted", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.evento_formazione", "IsDeleted");
        }
    }
}
