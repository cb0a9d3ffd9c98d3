/*
 * Creates, as an Entity Framework migration, a standalone dbo.prodotti_chimici table with an
 * identity key, two nullable text columns and a required boolean.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class prodotti_chimici : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.prodotti_chimici",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        nome = c.String(),
                        numero_CAS = c.String(),
                        stato_Fisico = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.id);
        }
        
        public override void Down()
        {
            // This fails while dbo.prodotti_chimici_elenco_rischi still has a foreign key pointing
            // here, so that table's Down must run first.
            DropTable("dbo.prodotti_chimici");
        }
    }
}
