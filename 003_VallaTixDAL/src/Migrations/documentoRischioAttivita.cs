namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class documentoRischioAttivita : DbMigration
    {
        public override void Up()
        {
            // The column is required. Existing rows must end up holding an id present in
            // DocumentoValutazioneRischio, or the foreign key below fails.
            AddColumn("dbo.attivita_elenco_rischi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            CreateIndex("dbo.attivita_elenco_rischi", "FK_DocumentoValutazioneRischio");
            AddForeignKey("dbo.attivita_elenco_rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
        }
        
        public override void Down()
        {
            // The constraint and index must go before the column can be dropped.
            DropForeignKey("dbo.attivita_elenco_rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropIndex("dbo.attivita_elenco_rischi", new[] { "FK_DocumentoValutazioneRischio" });
            DropColumn("dbo.attivita_elenco_rischi", "FK_DocumentoValutazioneRischio");
        }
    }
}
