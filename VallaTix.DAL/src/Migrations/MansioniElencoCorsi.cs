/*
 * Entity Framework migration that adds and removes the mansioni_elenco_corsi link table, where
 * each row pairs one corsi row with one mansioni row. Up creates the table with keys and indexes,
 * and Down removes them in reverse.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class MansioniElencoCorsi : DbMigration
    {
        public override void Up()
        {
            // Both foreign key columns are required and indexed, so each row must reference an
            // existing course and an existing mansione.
            CreateTable(
                "dbo.mansioni_elenco_corsi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_Corso = c.Int(nullable: false),
                        FK_mansione = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.corsi", t => t.FK_Corso)
                .ForeignKey("dbo.mansioni", t => t.FK_mansione)
                .Index(t => t.FK_mansione)
                .Index(t => t.FK_Corso);
            
        }
        
        public override void Down()
        {
            // Constraints are dropped before their indexes, and the table goes last.
            DropForeignKey("dbo.mansioni_elenco_corsi", "FK_mansione", "dbo.mansioni");
            DropForeignKey("dbo.mansioni_elenco_corsi", "FK_Corso", "dbo.corsi");
            DropIndex("dbo.mansioni_elenco_corsi", new[] { "FK_Corso" });
            DropIndex("dbo.mansioni_elenco_corsi", new[] { "FK_mansione" });
            DropTable("dbo.mansioni_elenco_corsi");
        }
    }
}
