/*
 * Adds a link table dbo.mezzi_elenco_corsi that joins dbo.corsi, dbo.DocumentoValutazioneRischio
 * and dbo.mezzi, with an Ordine integer on each row. Down removes it again.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CorsiMezzi : DbMigration
    {
        public override void Up()
        {
            // id is an identity key, and the other four columns are required integers. Each
            // foreign key column gets its own index. No foreign key cascades deletes, so removing
            // a referenced row in dbo.mezzi or dbo.corsi fails while link rows remain.
            CreateTable(
                "dbo.mezzi_elenco_corsi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_Corso = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                        FK_Mezzo = c.Int(nullable: false),
                        Ordine = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.corsi", t => t.FK_Corso)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio)
                .ForeignKey("dbo.mezzi", t => t.FK_Mezzo)
                .Index(t => t.FK_Mezzo)
                .Index(t => t.FK_Corso)
                .Index(t => t.FK_DocumentoValutazioneRischio);
            
        }
        
        public override void Down()
        {
            // Down runs Up backwards: first the three foreign keys, then their indexes, then the
            // table.
            DropForeignKey("dbo.mezzi_elenco_corsi", "FK_Mezzo", "dbo.mezzi");
            DropForeignKey("dbo.mezzi_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.mezzi_elenco_corsi", "FK_Corso", "dbo.corsi");
            DropIndex("dbo.mezzi_elenco_corsi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.mezzi_elenco_corsi", new[] { "FK_Corso" });
            DropIndex("dbo.mezzi_elenco_corsi", new[] { "FK_Mezzo" });
            DropTable("dbo.mezzi_elenco_corsi");
        }
    }

}
