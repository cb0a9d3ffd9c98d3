/*
 * Changes gradi_rischio from a min/max value range into a pair of required links to danno_rischio
 * and probabilita_rischio. Up empties three rischi_elenco tables and then gradi_rischio. It then
 * adds the two columns, indexes them, adds the foreign keys and drops the range columns. Down
 * reverses the schema steps but not the deleted data.
 */
namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class modGradiRischio_2307 : DbMigration
    {
        public override void Up()
        {
            // gradi_rischio is emptied last, so any of these three tables that reference it are
            // already empty.
            Sql("delete from rischi_elenco_dpi");
            Sql("delete from rischi_elenco_sorveglianza_sanitaria");
            Sql("delete from rischi_elenco_corsi");
            Sql("delete from gradi_rischio");
            
            // The table is empty, so no existing row needs a valid id when the keys at 240-241 are
            // created.
            AddColumn("dbo.gradi_rischio", "FK_ProbabilitaRischio", c => c.Int(nullable: false));
            AddColumn("dbo.gradi_rischio", "FK_DannoRischio", c => c.Int(nullable: false));
            CreateIndex("dbo.gradi_rischio", "FK_ProbabilitaRischio");
            CreateIndex("dbo.gradi_rischio", "FK_DannoRischio");
            AddForeignKey("dbo.gradi_rischio", "FK_DannoRischio", "dbo.danno_rischio", "id");
            AddForeignKey("dbo.gradi_rischio", "FK_ProbabilitaRischio", "dbo.probabilita_rischio", "id");
            DropColumn("dbo.gradi_rischio", "valore_min");
            DropColumn("dbo.gradi_rischio", "valore_max");
        }
        
        /// <summary>
        /// The range columns come back as not-null, but their old values are not restored.
        /// </summary>
        public override void Down()
        {
            AddColumn("dbo.gradi_rischio", "valore_max", c => c.Int(nullable: false));
            AddColumn("dbo.gradi_rischio", "valore_min", c => c.Int(nullable: false));
            // Keys go before indexes, and indexes go before their columns, in the reverse of the
            // order Up used.
            DropForeignKey("dbo.gradi_rischio", "FK_ProbabilitaRischio", "dbo.probabilita_rischio");
            DropForeignKey("dbo.gradi_rischio", "FK_DannoRischio", "dbo.danno_rischio");
            DropIndex("dbo.gradi_rischio", new[] { "FK_DannoRischio" });
            DropIndex("dbo.gradi_rischio", new[] { "FK_ProbabilitaRischio" });
            DropColumn("dbo.gradi_rischio", "FK_DannoRischio");
            DropColumn("dbo.gradi_rischio", "FK_ProbabilitaRischio");
        }
    }
}
