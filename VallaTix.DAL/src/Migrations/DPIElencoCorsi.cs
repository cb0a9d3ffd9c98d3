/*
 * Entity Framework migration that adds and removes the dpi_elenco_corsi link table, where each row
 * ties together one corsi row, one DocumentoValutazioneRischio row and one dpi row. Up builds the
 * table, its keys and indexes in one fluent chain, and Down takes them apart in reverse.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DPIElencoCorsi : DbMigration
    {
        public override void Up()
        {
            // All three foreign key columns are non-nullable, so a row can be inserted only when
            // it points at existing rows in all three tables; the identity id is the primary key.
            CreateTable(
                "dbo.dpi_elenco_corsi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_Corso = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                        FK_DPI = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.corsi", t => t.FK_Corso)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio)
                .ForeignKey("dbo.dpi", t => t.FK_DPI)
                .Index(t => t.FK_DPI)
                .Index(t => t.FK_Corso)
                .Index(t => t.FK_DocumentoValutazioneRischio);
            
        }
        
        public override void Down()
        {
            // Reverses Up in order: foreign keys first, then the indexes on the same columns, and
            // the table last.
            DropForeignKey("dbo.dpi_elenco_corsi", "FK_DPI", "dbo.dpi");
            DropForeignKey("dbo.dpi_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.dpi_elenco_corsi", "FK_Corso", "dbo.corsi");
            DropIndex("dbo.dpi_elenco_corsi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.dpi_elenco_corsi", new[] { "FK_Corso" });
            DropIndex("dbo.dpi_elenco_corsi", new[] { "FK_DPI" });
            DropTable("dbo.dpi_elenco_corsi");
        }
    }
}
