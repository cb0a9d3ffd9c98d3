/*
 * Replaces the separate probability, damage and exposure columns of attivita_elenco_rischi with a
 * single nullable link to gradi_rischio. Up empties the table first, then drops the old keys and
 * indexes, adds the new column with its index and key, and finally drops the old columns. Down
 * rebuilds the old columns, indexes and keys but cannot bring back the deleted rows.
 */
namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class attivita_rischi_2407 : DbMigration
    {
        public override void Up()
        {
            // Every row is deleted first, so no row is left without its old probability and damage
            // values.
            Sql("delete from attivita_elenco_rischi");
            
            // Keys and indexes are dropped before their columns, because a column still held by a
            // constraint cannot be dropped.
            DropForeignKey("dbo.attivita_elenco_rischi", "FK_attivita_elenco_rischi_danno_rischio");
            DropForeignKey("dbo.attivita_elenco_rischi", "FK_attivita_elenco_rischi_probabilita_rischio");
            DropIndex("dbo.attivita_elenco_rischi", new[] { "probabilita_rischio" });
            DropIndex("dbo.attivita_elenco_rischi", new[] { "danno_rischio" });
            // The new column is nullable, so no existing value is needed to add it.
            AddColumn("dbo.attivita_elenco_rischi", "FK_GradoRischio", c => c.Int(nullable: true));
            CreateIndex("dbo.attivita_elenco_rischi", "FK_GradoRischio");
            // The key is added only after the column and its index exist.
            AddForeignKey("dbo.attivita_elenco_rischi", "FK_GradoRischio", "dbo.gradi_rischio", "id");
            DropColumn("dbo.attivita_elenco_rischi", "probabilita_rischio");
            DropColumn("dbo.attivita_elenco_rischi", "danno_rischio");
            DropColumn("dbo.attivita_elenco_rischi", "livello_esposizione");
            DropColumn("dbo.attivita_elenco_rischi", "limite_esposizione");
        }
        
        /// <summary>
        /// The old columns come back as nullable, because the rows deleted in Up are not restored.
        /// </summary>
        public override void Down()
        {
            AddColumn("dbo.attivita_elenco_rischi", "limite_esposizione", c => c.String());
            AddColumn("dbo.attivita_elenco_rischi", "livello_esposizione", c => c.String());
            AddColumn("dbo.attivita_elenco_rischi", "danno_rischio", c => c.Int());
            AddColumn("dbo.attivita_elenco_rischi", "probabilita_rischio", c => c.Int());
            // The new key and index must go before FK_GradoRischio itself can be dropped.
            DropForeignKey("dbo.attivita_elenco_rischi", "FK_GradoRischio", "dbo.gradi_rischio");
            DropIndex("dbo.attivita_elenco_rischi", new[] { "FK_GradoRischio" });
            DropColumn("dbo.attivita_elenco_rischi", "FK_GradoRischio");
            CreateIndex("dbo.attivita_elenco_rischi", "danno_rischio");
            CreateIndex("dbo.attivita_elenco_rischi", "probabilita_rischio");
            AddForeignKey("dbo.attivita_elenco_rischi", "probabilita_rischio", "dbo.probabilita_rischio", "id");
            AddForeignKey("dbo.attivita_elenco_rischi", "danno_rischio", "dbo.danno_rischio", "id");
        }
    }
}
