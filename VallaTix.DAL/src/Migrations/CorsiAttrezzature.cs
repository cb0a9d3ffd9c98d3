/*
 * Creates dbo.attrezzature_elenco_corsi, in which each row ties one dbo.attrezzature row to one
 * dbo.corsi row and one dbo.DocumentoValutazioneRischio row, and also carries a FK_TipoFormazione
 * value; Down drops the table again.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CorsiAttrezzature : DbMigration
    {
        public override void Up()
        {
            // All four reference columns are required, so no row can be inserted without each
            // value; unlike the other three, FK_TipoFormazione is a plain integer with no foreign
            // key or index.
            CreateTable(
                "dbo.attrezzature_elenco_corsi",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        FK_Attrezzatura = c.Int(nullable: false),
                        FK_Corso = c.Int(nullable: false),
                        FK_DocumentoValutazioneRischio = c.Int(nullable: false),
                        FK_TipoFormazione = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.attrezzature", t => t.FK_Attrezzatura)
                .ForeignKey("dbo.corsi", t => t.FK_Corso)
                .ForeignKey("dbo.DocumentoValutazioneRischio", t => t.FK_DocumentoValutazioneRischio)
                .Index(t => t.FK_Attrezzatura)
                .Index(t => t.FK_Corso)
                .Index(t => t.FK_DocumentoValutazioneRischio);
            
        }
        
        public override void Down()
        {
            // Foreign keys and indexes are removed in reverse order before the table itself is
            // dropped, undoing Up step by step.
            DropForeignKey("dbo.attrezzature_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attrezzature_elenco_corsi", "FK_Corso", "dbo.corsi");
            DropForeignKey("dbo.attrezzature_elenco_corsi", "FK_Attrezzatura", "dbo.attrezzature");
            DropIndex("dbo.attrezzature_elenco_corsi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attrezzature_elenco_corsi", new[] { "FK_Corso" });
            DropIndex("dbo.attrezzature_elenco_corsi", new[] { "FK_Attrezzatura" });
            DropTable("dbo.attrezzature_elenco_corsi");
        }
    }
}
