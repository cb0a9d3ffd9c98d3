/*
 * Creates the authorization schema: users, functional groups, and two link tables that tie groups
 * to users and to rows of adm_FeatureApplicative. That table must already exist, since no table of
 * that name is created here. Later migrations add IsDeleted to adm_Utente and SolaLettura to the
 * group-feature link. Down undoes the schema by removing constraints before tables.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class TabelleAutorizzazioni : DbMigration
    {
        public override void Up()
        {
            // Join table between features and groups with an identity key; each foreign key column
            // also gets its own index.
            CreateTable(
                "dbo.adm_GruppoFunzionaleFunzioanlita",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FK_Funzioanlita = c.Int(nullable: false),
                        FK_GruppoFunzionale = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.adm_FeatureApplicative", t => t.FK_Funzioanlita)
                .ForeignKey("dbo.adm_GruppoFunzionale", t => t.FK_GruppoFunzionale)
                .Index(t => t.FK_Funzioanlita)
                .Index(t => t.FK_GruppoFunzionale);
            
            CreateTable(
                "dbo.adm_GruppoFunzionale",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Nome = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Join table between groups and users, built the same way.
            CreateTable(
                "dbo.adm_GruppoFunzionaleUtenti",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FK_Utente = c.Int(nullable: false),
                        FK_GruppoFunzionale = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.adm_GruppoFunzionale", t => t.FK_GruppoFunzionale)
                .ForeignKey("dbo.adm_Utente", t => t.FK_Utente)
                .Index(t => t.FK_GruppoFunzionale)
                .Index(t => t.FK_Utente);
            
            // Nome, Cognome, CodiceFiscale and Email are unbounded nullable strings.
            CreateTable(
                "dbo.adm_Utente",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Nome = c.String(),
                        Cognome = c.String(),
                        CodiceFiscale = c.String(),
                        Email = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            // Foreign keys are dropped first because SQL Server refuses to drop a table still
            // referenced by a foreign key; the key into adm_FeatureApplicative goes too, but that
            // table itself is kept.
            DropForeignKey("dbo.adm_GruppoFunzionaleUtenti", "FK_Utente", "dbo.adm_Utente");
            DropForeignKey("dbo.adm_GruppoFunzionaleUtenti", "FK_GruppoFunzionale", "dbo.adm_GruppoFunzionale");
            DropForeignKey("dbo.adm_GruppoFunzionaleFunzioanlita", "FK_GruppoFunzionale", "dbo.adm_GruppoFunzionale");
            DropForeignKey("dbo.adm_GruppoFunzionaleFunzioanlita", "FK_Funzioanlita", "dbo.adm_FeatureApplicative");
            // Indexes on the foreign key columns are removed explicitly before their tables.
            DropIndex("dbo.adm_GruppoFunzionaleUtenti", new[] { "FK_Utente" });
            DropIndex("dbo.adm_GruppoFunzionaleUtenti", new[] { "FK_GruppoFunzionale" });
            DropIndex("dbo.adm_GruppoFunzionaleFunzioanlita", new[] { "FK_GruppoFunzionale" });
            DropIndex("dbo.adm_GruppoFunzionaleFunzioanlita", new[] { "FK_Funzioanlita" });
            // With no constraints left, the four tables can be dropped in any order.
            DropTable("dbo.adm_Utente");
            DropTable("dbo.adm_GruppoFunzionaleUtenti");
            DropTable("dbo.adm_GruppoFunzionale");
            DropTable("dbo.adm_GruppoFunzionaleFunzioanlita");
        }
    }
}
