/*
 * Adds a link table dbo.prodotti_chimici_elenco_corsi that joins dbo.corsi,
 * dbo.DocumentoValutazioneRischio and dbo.prodotti_chimici, with an Ordine integer on each row. Up
 * and Down are inverses, so rolling back leaves the three parent tables untouched.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CorsiProdottiChimici : DbMigration
    {
        public override void Up()
        {
            // Apart from the identity id, no column is nullable or has a default, so inserts must
            // supply FK_Corso, FK_DocumentoValutazioneRischio, FK_ProdottoChimico and Ordine.
            // Deletes do not cascade, and each key column is indexed separately.
            CreateTable(
                "dbo.prodotti_chimici_elenco_corsi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_Corso = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                        FK_ProdottoChimico = c.Int(nullable: false),
                        Ordine = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.corsi", t => t.FK_Corso)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio)
                .ForeignKey("dbo.prodotti_chimici", t => t.FK_ProdottoChimico)
                .Index(t => t.FK_ProdottoChimico)
                .Index(t => t.FK_Corso)
                .Index(t => t.FK_DocumentoValutazioneRischio);
            
        }
        
        public override void Down()
        {
            // Foreign keys are dropped before the indexes on the same columns and before the
            // table, which reverses the order used in Up.
            DropForeignKey("dbo.prodotti_chimici_elenco_corsi", "FK_ProdottoChimico", "dbo.prodotti_chimici");
            DropForeignKey("dbo.prodotti_chimici_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.prodotti_chimici_elenco_corsi", "FK_Corso", "dbo.corsi");
            DropIndex("dbo.prodotti_chimici_elenco_corsi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.prodotti_chimici_elenco_corsi", new[] { "FK_Corso" });
            DropIndex("dbo.prodotti_chimici_elenco_corsi", new[] { "FK_ProdottoChimico" });
            DropTable("dbo.prodotti_chimici_elenco_corsi");
        }
    }

}
