namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class documentoRischioAttivita : DbMigration
    {
        public override void Up()
        {
            // The column is required. Existing rows are assigned to document id 1, as
            // RelazioniDocValutazioneRischio does for the other tables, so the foreign key below
            // finds the document.
            AddColumn("dbo.attivita_elenco_rischi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false, defaultValue: 1));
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
