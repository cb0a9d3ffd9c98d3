/*
 * Creates the table that ties each vehicle row to a risk, a risk grade and a risk assessment
 * document, with an optional task code, and drops it on rollback. Down runs in the opposite order
 * to Up, so the foreign keys and their indexes are removed before the table.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class RischiMezzi : DbMigration
    {
        public override void Up()
        {
            // The identity key id numbers rows on insert. The text column is nullable and has no
            // length set. Each of the four required int columns gets its own constraint and index.
            CreateTable(
                "dbo.mezzi_elenco_rischi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_Mezzo = c.Int(nullable: false),
                        FK_Rischio = c.Int(nullable: false),
                        FK_GradoRischio = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                        codice_mansione_svolta = c.String(),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio)
                .ForeignKey("dbo.gradi_rischio", t => t.FK_GradoRischio)
                .ForeignKey("dbo.mezzi", t => t.FK_Mezzo)
                .ForeignKey("dbo.rischi", t => t.FK_Rischio)
                .Index(t => t.FK_Mezzo)
                .Index(t => t.FK_Rischio)
                .Index(t => t.FK_GradoRischio)
                .Index(t => t.FK_DocumentoValutazioneRischio);
            
        }
        
        public override void Down()
        {
            // These three arguments match the dependent column and principal table given to
            // ForeignKey in Up, which is how the constraint is located.
            DropForeignKey("dbo.mezzi_elenco_rischi", "FK_Rischio", "dbo.rischi");
            DropForeignKey("dbo.mezzi_elenco_rischi", "FK_Mezzo", "dbo.mezzi");
            DropForeignKey("dbo.mezzi_elenco_rischi", "FK_GradoRischio", "dbo.gradi_rischio");
            DropForeignKey("dbo.mezzi_elenco_rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropIndex("dbo.mezzi_elenco_rischi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.mezzi_elenco_rischi", new[] { "FK_GradoRischio" });
            DropIndex("dbo.mezzi_elenco_rischi", new[] { "FK_Rischio" });
            DropIndex("dbo.mezzi_elenco_rischi", new[] { "FK_Mezzo" });
            // Any link rows stored here are discarded with the table.
            DropTable("dbo.mezzi_elenco_rischi");
        }
    }
}
