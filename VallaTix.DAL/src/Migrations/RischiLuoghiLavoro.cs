/*
 * Adds, as an Entity Framework code-first migration, the table dbo.luoghi_lavoro_elenco_rischi.
 * Each row ties one dbo.luoghi_lavoro row to one dbo.rischi row, one dbo.gradi_rischio row and one
 * dbo.DocumentoValutazioneRischio row, with optional free text in note. Up builds the table with
 * its foreign keys and indexes, and Down removes exactly those, so the schema returns to its state
 * before Up.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class RischiLuoghiLavoro : DbMigration
    {
        
        public override void Up()
        {
            // The four reference columns are non-null ints, so every row must point at an existing
            // row in each referenced table, and those tables must already exist when Up runs. The
            // database assigns id through the identity, each reference column gets its own index,
            // and note stays nullable.
            CreateTable(
                "dbo.luoghi_lavoro_elenco_rischi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_LuogoLavoro = c.Int(nullable: false),
                        FK_Rischio = c.Int(nullable: false),
                        FK_GradoRischio = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                        note = c.String(),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio)
                .ForeignKey("dbo.gradi_rischio", t => t.FK_GradoRischio)
                .ForeignKey("dbo.luoghi_lavoro", t => t.FK_LuogoLavoro)
                .ForeignKey("dbo.rischi", t => t.FK_Rischio)
                .Index(t => t.FK_LuogoLavoro)
                .Index(t => t.FK_Rischio)
                .Index(t => t.FK_GradoRischio)
                .Index(t => t.FK_DocumentoValutazioneRischio);

        }

        public override void Down()
        {
            // Removes the constraints first, then the indexes, then the table, which is the
            // reverse of the order Up adds them; any rows stored in the table are lost.
            DropForeignKey("dbo.luoghi_lavoro_elenco_rischi", "FK_Rischio", "dbo.rischi");
            DropForeignKey("dbo.luoghi_lavoro_elenco_rischi", "FK_LuogoLavoro", "dbo.luoghi_lavoro");
            DropForeignKey("dbo.luoghi_lavoro_elenco_rischi", "FK_GradoRischio", "dbo.gradi_rischio");
            DropForeignKey("dbo.luoghi_lavoro_elenco_rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropIndex("dbo.luoghi_lavoro_elenco_rischi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.luoghi_lavoro_elenco_rischi", new[] { "FK_GradoRischio" });
            DropIndex("dbo.luoghi_lavoro_elenco_rischi", new[] { "FK_Rischio" });
            DropIndex("dbo.luoghi_lavoro_elenco_rischi", new[] { "FK_LuogoLavoro" });
            DropTable("dbo.luoghi_lavoro_elenco_rischi");
        }
    }
}
