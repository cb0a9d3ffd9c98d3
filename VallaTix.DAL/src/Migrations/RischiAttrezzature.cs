/*
 * Creates a table that links each equipment row to a risk, a risk grade and a risk assessment
 * document, with an optional task code, and removes it on rollback. Up builds the table, its keys
 * and its indexes in one chained call. Down undoes this in reverse: constraints first, then
 * indexes, then the table.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class RischiAttrezzature : DbMigration
    {
        public override void Up()
        {
            // All four reference columns are non-null ints, so every row must point at existing
            // rows, and the four target tables must exist before Up runs. No cascade delete is
            // requested, so deleting a referenced row that still has links fails.
            CreateTable(
                "dbo.attrezzature_elenco_rischi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_Attrezzatura = c.Int(nullable: false),
                        FK_Rischio = c.Int(nullable: false),
                        FK_GradoRischio = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                        codice_mansione_svolta = c.String(),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.attrezzature", t => t.FK_Attrezzatura)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio)
                .ForeignKey("dbo.gradi_rischio", t => t.FK_GradoRischio)
                .ForeignKey("dbo.rischi", t => t.FK_Rischio)
                .Index(t => t.FK_Attrezzatura)
                .Index(t => t.FK_Rischio)
                .Index(t => t.FK_GradoRischio)
                .Index(t => t.FK_DocumentoValutazioneRischio);
            
        }
        
        public override void Down()
        {
            // Each constraint is found by its dependent column and principal table, the same pair
            // Up passed to ForeignKey.
            DropForeignKey("dbo.attrezzature_elenco_rischi", "FK_Rischio", "dbo.rischi");
            DropForeignKey("dbo.attrezzature_elenco_rischi", "FK_GradoRischio", "dbo.gradi_rischio");
            DropForeignKey("dbo.attrezzature_elenco_rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attrezzature_elenco_rischi", "FK_Attrezzatura", "dbo.attrezzature");
            DropIndex("dbo.attrezzature_elenco_rischi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attrezzature_elenco_rischi", new[] { "FK_GradoRischio" });
            DropIndex("dbo.attrezzature_elenco_rischi", new[] { "FK_Rischio" });
            DropIndex("dbo.attrezzature_elenco_rischi", new[] { "FK_Attrezzatura" });
            // Every stored link row is lost here; running Up again gives an empty table.
            DropTable("dbo.attrezzature_elenco_rischi");
        }
    }
}
