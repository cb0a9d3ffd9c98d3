/*
 * Creates dbo.attivita_elenco_argomenti, whose rows link rows of dbo.attivita, dbo.argomenti_corsi
 * and dbo.DocumentoValutazioneRischio by their keys, and drops it again on Down.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ArgomentiAttivita : DbMigration
    {
        public override void Up()
        {
            // All three foreign keys are required and set cascadeDelete to false, so deleting a
            // referenced row does not delete the link rows that point at it. Each key column also
            // gets its own index.
            CreateTable(
                "dbo.attivita_elenco_argomenti",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FK_attivita = c.Int(nullable: false),
                        FK_argomento = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.argomenti_corsi", t => t.FK_argomento, cascadeDelete: false)
                .ForeignKey("dbo.attivita", t => t.FK_attivita, cascadeDelete: false)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio, cascadeDelete: false)
                .Index(t => t.FK_attivita)
                .Index(t => t.FK_argomento)
                .Index(t => t.FK_DocumentoValutazioneRischio);
        }
        
        public override void Down()
        {
            // Foreign keys are dropped first, then the indexes, then the table. Within each group
            // the drops run in the reverse of the order Up declared them.
            DropForeignKey("dbo.attivita_elenco_argomenti", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attivita_elenco_argomenti", "FK_attivita", "dbo.attivita");
            DropForeignKey("dbo.attivita_elenco_argomenti", "FK_argomento", "dbo.argomenti_corsi");
            DropIndex("dbo.attivita_elenco_argomenti", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attivita_elenco_argomenti", new[] { "FK_argomento" });
            DropIndex("dbo.attivita_elenco_argomenti", new[] { "FK_attivita" });
            DropTable("dbo.attivita_elenco_argomenti");
        }
    }
}
