/*
 * Adds, as an Entity Framework migration, dbo.prodotti_chimici_elenco_rischi, shaped like
 * dbo.luoghi_lavoro_elenco_rischi but keyed to dbo.prodotti_chimici instead of dbo.luoghi_lavoro.
 * Each row references one product, one dbo.rischi row, one dbo.gradi_rischio row and one
 * dbo.DocumentoValutazioneRischio row, with an optional note. Up creates the table, its four
 * foreign keys and their indexes, and Down removes them in reverse.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class prodotti_chimici_rischi : DbMigration
    {

        public override void Up()
        {
            // Each foreign key is created against its target, so dbo.prodotti_chimici and the
            // other three referenced tables must already exist. Because all four columns are
            // non-null, an insert must supply a valid id for every one: a row with
            // FK_ProdottoChimico 5 is rejected unless product 5 exists.
            CreateTable(
                "dbo.prodotti_chimici_elenco_rischi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_ProdottoChimico = c.Int(nullable: false),
                        FK_Rischio = c.Int(nullable: false),
                        FK_GradoRischio = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                        note = c.String(),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio)
                .ForeignKey("dbo.gradi_rischio", t => t.FK_GradoRischio)
                .ForeignKey("dbo.prodotti_chimici", t => t.FK_ProdottoChimico)
                .ForeignKey("dbo.rischi", t => t.FK_Rischio)
                .Index(t => t.FK_ProdottoChimico)
                .Index(t => t.FK_Rischio)
                .Index(t => t.FK_GradoRischio)
                .Index(t => t.FK_DocumentoValutazioneRischio);
                        
        }

        public override void Down()
        {
            // Drops the constraints before their indexes and the indexes before the table,
            // mirroring Up; once this finishes, no table references dbo.prodotti_chimici, so it
            // can be dropped itself.
            DropForeignKey("dbo.prodotti_chimici_elenco_rischi", "FK_Rischio", "dbo.rischi");
            DropForeignKey("dbo.prodotti_chimici_elenco_rischi", "FK_ProdottoChimico", "dbo.prodotti_chimici");
            DropForeignKey("dbo.prodotti_chimici_elenco_rischi", "FK_GradoRischio", "dbo.gradi_rischio");
            DropForeignKey("dbo.prodotti_chimici_elenco_rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropIndex("dbo.prodotti_chimici_elenco_rischi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.prodotti_chimici_elenco_rischi", new[] { "FK_GradoRischio" });
            DropIndex("dbo.prodotti_chimici_elenco_rischi", new[] { "FK_Rischio" });
            DropIndex("dbo.prodotti_chimici_elenco_rischi", new[] { "FK_ProdottoChimico" });
            DropTable("dbo.prodotti_chimici_elenco_rischi");


        }
    }
}
