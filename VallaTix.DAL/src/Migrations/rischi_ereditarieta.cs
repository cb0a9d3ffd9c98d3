/*
 * Adds the boolean flag columns aggregato_mansioni and aggregato_attivita to the *_elenco_rischi
 * tables, and removes them again on Down. Each column is non-null with a false default, so
 * existing rows start with the flag off. Down drops the same eleven columns in the exact reverse
 * of the order Up added them.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class rischi_ereditarieta : DbMigration
    {
        public override void Up()
        {
            // Each of the first five tables gets the pair aggregato_mansioni then
            // aggregato_attivita. The false default lets the non-null columns be added to tables
            // that already hold rows.
            AddColumn("dbo.attrezzature_elenco_rischi", "aggregato_mansioni", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.attrezzature_elenco_rischi", "aggregato_attivita", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.luoghi_lavoro_elenco_rischi", "aggregato_mansioni", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.luoghi_lavoro_elenco_rischi", "aggregato_attivita", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.mezzi_elenco_rischi", "aggregato_mansioni", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.mezzi_elenco_rischi", "aggregato_attivita", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.prodotti_chimici_elenco_rischi", "aggregato_mansioni", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.prodotti_chimici_elenco_rischi", "aggregato_attivita", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.attivita_elenco_rischi", "aggregato_mansioni", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.attivita_elenco_rischi", "aggregato_attivita", c => c.Boolean(nullable: false, defaultValue: false));
            // dbo.mansioni_elenco_rischi is the only table that gets just aggregato_mansioni, so
            // Down drops only that one column for it.
            AddColumn("dbo.mansioni_elenco_rischi", "aggregato_mansioni", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            // The drops mirror Up in reverse, starting with the single mansioni_elenco_rischi
            // column. Any column added in Up needs a matching drop here, or Down leaves that
            // column behind.
            DropColumn("dbo.mansioni_elenco_rischi", "aggregato_mansioni");
            DropColumn("dbo.attivita_elenco_rischi", "aggregato_attivita");
            DropColumn("dbo.attivita_elenco_rischi", "aggregato_mansioni");
            DropColumn("dbo.prodotti_chimici_elenco_rischi", "aggregato_attivita");
            DropColumn("dbo.prodotti_chimici_elenco_rischi", "aggregato_mansioni");
            DropColumn("dbo.mezzi_elenco_rischi", "aggregato_attivita");
            DropColumn("dbo.mezzi_elenco_rischi", "aggregato_mansioni");
            DropColumn("dbo.luoghi_lavoro_elenco_rischi", "aggregato_attivita");
            DropColumn("dbo.luoghi_lavoro_elenco_rischi", "aggregato_mansioni");
            DropColumn("dbo.attrezzature_elenco_rischi", "aggregato_attivita");
            DropColumn("dbo.attrezzature_elenco_rischi", "aggregato_mansioni");
        }
    }
}
