/*
 * Creates dbo.attivita_elenco_prodotti_chimici, a link table pairing dbo.attivita rows with
 * dbo.prodotti_chimici rows, so one activity can list many products and one product many
 * activities; Down removes it.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AttivitaProdottiChimici : DbMigration
    {
        public override void Up()
        {
            // Each row holds one pair under its own identity key; no unique constraint covers the
            // pair, so the same pair can be stored twice.
            CreateTable(
                "dbo.attivita_elenco_prodotti_chimici",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_Attivita = c.Int(nullable: false),
                        FK_ProdottoChimico = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.attivita", t => t.FK_Attivita)
                .ForeignKey("dbo.prodotti_chimici", t => t.FK_ProdottoChimico)
                .Index(t => t.FK_Attivita)
                .Index(t => t.FK_ProdottoChimico);
            
        }
        
        public override void Down()
        {
            // Down undoes Up in reverse order: foreign keys and indexes go before the table that
            // carries them.
            DropForeignKey("dbo.attivita_elenco_prodotti_chimici", "FK_ProdottoChimico", "dbo.prodotti_chimici");
            DropForeignKey("dbo.attivita_elenco_prodotti_chimici", "FK_Attivita", "dbo.attivita");
            DropIndex("dbo.attivita_elenco_prodotti_chimici", new[] { "FK_ProdottoChimico" });
            DropIndex("dbo.attivita_elenco_prodotti_chimici", new[] { "FK_Attivita" });
            DropTable("dbo.attivita_elenco_prodotti_chimici");
        }
    }
}
