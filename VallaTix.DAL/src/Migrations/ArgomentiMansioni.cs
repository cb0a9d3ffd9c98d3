/*
 * Creates dbo.mansioni_elenco_argomenti, a link table in which each row ties one argomento, one
 * mansione and one DocumentoValutazioneRischio together, and removes it again on downgrade.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ArgomentiMansioni : DbMigration
    {
        public override void Up()
        {
            // All three foreign keys are required and cascadeDelete is false, so deleting a
            // referenced argomento, mansione or DocumentoValutazioneRischio row fails while link
            // rows still point to it.
            CreateTable(
                "dbo.mansioni_elenco_argomenti",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FK_argomento = c.Int(nullable: false),
                        FK_mansione = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.argomenti_corsi", t => t.FK_argomento, cascadeDelete: false)
                .ForeignKey("dbo.mansioni", t => t.FK_mansione, cascadeDelete: false)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio, cascadeDelete: false)
                .Index(t => t.FK_mansione)
                .Index(t => t.FK_argomento)
                .Index(t => t.FK_DocumentoValutazioneRischio);
        }
        
        public override void Down()
        {
            // Undoes Up in reverse order: constraints first, then indexes, then the table itself,
            // so every row stored in it is lost.
            DropForeignKey("dbo.mansioni_elenco_argomenti", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.mansioni_elenco_argomenti", "FK_mansione", "dbo.mansioni");
            DropForeignKey("dbo.mansioni_elenco_argomenti", "FK_argomento", "dbo.argomenti_corsi");
            DropIndex("dbo.mansioni_elenco_argomenti", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.mansioni_elenco_argomenti", new[] { "FK_argomento" });
            DropIndex("dbo.mansioni_elenco_argomenti", new[] { "FK_mansione" });
            DropTable("dbo.mansioni_elenco_argomenti");
        }
    }
}
