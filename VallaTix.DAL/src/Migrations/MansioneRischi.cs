/*
 * Reworks dbo.mansioni_elenco_rischi so that the separate probability, damage and exposure columns
 * give way to two required references, one to dbo.gradi_rischio and one to
 * dbo.DocumentoValutazioneRischio. Up empties the table, then swaps the constraints and columns;
 * Down restores the old columns and links but none of the deleted rows.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class MansioneRischi : DbMigration
    {
        public override void Up()
        {
            // As for the activity risks, every role risk is deleted: its probability, damage and
            // exposure values are dropped rather than mapped to a grade, so the two required
            // columns below meet no row that lacks a grade or a document.
            Sql("delete from mansioni_elenco_rischi");

            // The old foreign keys and indexes have to go before their columns are dropped further
            // down, because a column that a constraint or index depends on cannot be dropped.
            DropForeignKey("dbo.mansioni_elenco_rischi", "FK_mansioni_elenco_rischi_danno_rischio");
            DropForeignKey("dbo.mansioni_elenco_rischi", "FK_mansioni_elenco_rischi_probabilita_rischio");
            DropIndex("dbo.mansioni_elenco_rischi", new[] { "probabilita_rischio" });
            DropIndex("dbo.mansioni_elenco_rischi", new[] { "danno_rischio" });
            AddColumn("dbo.mansioni_elenco_rischi", "FK_GradoRischio", c => c.Int(nullable: false));
            AddColumn("dbo.mansioni_elenco_rischi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            CreateIndex("dbo.mansioni_elenco_rischi", "FK_GradoRischio");
            CreateIndex("dbo.mansioni_elenco_rischi", "FK_DocumentoValutazioneRischio");
            // From here on, every row must point at an existing document and grade, and while rows
            // point at a grade or document, deleting that grade or document is blocked.
            AddForeignKey("dbo.mansioni_elenco_rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.mansioni_elenco_rischi", "FK_GradoRischio", "dbo.gradi_rischio", "id");
            // The old columns are dropped last, after their constraints are gone, and none of
            // their values is carried over.
            DropColumn("dbo.mansioni_elenco_rischi", "probabilita_rischio");
            DropColumn("dbo.mansioni_elenco_rischi", "danno_rischio");
            DropColumn("dbo.mansioni_elenco_rischi", "livello_esposizione");
            DropColumn("dbo.mansioni_elenco_rischi", "limite_esposizione");
        }
        
        public override void Down()
        {
            // Down re-adds the old columns as nullable, so it succeeds on a filled table; they
            // come back empty, and the grade and document links are lost.
            AddColumn("dbo.mansioni_elenco_rischi", "limite_esposizione", c => c.String());
            AddColumn("dbo.mansioni_elenco_rischi", "livello_esposizione", c => c.String());
            AddColumn("dbo.mansioni_elenco_rischi", "danno_rischio", c => c.Int());
            AddColumn("dbo.mansioni_elenco_rischi", "probabilita_rischio", c => c.Int());
            DropForeignKey("dbo.mansioni_elenco_rischi", "FK_GradoRischio", "dbo.gradi_rischio");
            DropForeignKey("dbo.mansioni_elenco_rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropIndex("dbo.mansioni_elenco_rischi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.mansioni_elenco_rischi", new[] { "FK_GradoRischio" });
            DropColumn("dbo.mansioni_elenco_rischi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.mansioni_elenco_rischi", "FK_GradoRischio");
            // The indexes and foreign keys are recreated only once the restored columns exist;
            // their empty values pass the foreign key checks.
            CreateIndex("dbo.mansioni_elenco_rischi", "danno_rischio");
            CreateIndex("dbo.mansioni_elenco_rischi", "probabilita_rischio");
            AddForeignKey("dbo.mansioni_elenco_rischi", "probabilita_rischio", "dbo.probabilita_rischio", "id");
            AddForeignKey("dbo.mansioni_elenco_rischi", "danno_rischio", "dbo.danno_rischio", "id");
        }
    }
}
