/*
 * Adds a link table dbo.luoghi_lavoro_elenco_corsi that joins dbo.corsi,
 * dbo.DocumentoValutazioneRischio and dbo.luoghi_lavoro, with an Ordine integer on each row. Down
 * undoes exactly what Up creates.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CorsiLuoghiLavoro : DbMigration
    {
        public override void Up()
        {
            // All columns are non-null, so every row must name all three parents and an Ordine
            // value, and only id is generated. The foreign keys keep the default of no cascade
            // delete, so a parent row that still has link rows cannot be deleted.
            CreateTable(
                "dbo.luoghi_lavoro_elenco_corsi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_Corso = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                        FK_LuogoLavoro = c.Int(nullable: false),
                        Ordine = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.corsi", t => t.FK_Corso)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio)
                .ForeignKey("dbo.luoghi_lavoro", t => t.FK_LuogoLavoro)
                .Index(t => t.FK_LuogoLavoro)
                .Index(t => t.FK_Corso)
                .Index(t => t.FK_DocumentoValutazioneRischio);
            
        }
        
        public override void Down()
        {
            // Constraints go first, then indexes, then the table, which is the reverse of the
            // order Up built them in.
            DropForeignKey("dbo.luoghi_lavoro_elenco_corsi", "FK_LuogoLavoro", "dbo.luoghi_lavoro");
            DropForeignKey("dbo.luoghi_lavoro_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.luoghi_lavoro_elenco_corsi", "FK_Corso", "dbo.corsi");
            DropIndex("dbo.luoghi_lavoro_elenco_corsi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.luoghi_lavoro_elenco_corsi", new[] { "FK_Corso" });
            DropIndex("dbo.luoghi_lavoro_elenco_corsi", new[] { "FK_LuogoLavoro" });
            DropTable("dbo.luoghi_lavoro_elenco_corsi");
        }
    }

}
