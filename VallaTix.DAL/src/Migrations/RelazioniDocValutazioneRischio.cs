/*
 * Binds 34 tables to a risk-assessment document row by giving each one a non-nullable integer
 * column, FK_DocumentoValutazioneRischio, with an index and a foreign key to
 * dbo.DocumentoValutazioneRischio.id. Up works in three passes over the same 34 tables: it adds
 * each column and fills it, then indexes each column, then adds each foreign key. Down undoes
 * those passes in the opposite order. The operations are queued as the calls are made and run in
 * that order, so each pass can rely on the one before it. The class also implements
 * IMigrationMetadata, whose Id and resource-stored Target model Entity Framework uses to record
 * this step in its migration history.
 */
namespace VallaTix.DAL.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class RelazioniDocValutazioneRischio : DbMigration
    {
        /// <summary>
        /// Applies the schema change. Indexes and constraints are added only after every column
        /// exists and holds a value for every row, because the constraints check the values already
        /// stored. A table added to or removed from this list must be changed in all three passes
        /// here and in all three passes of Down. Otherwise the two methods stop being exact
        /// inverses.
        /// </summary>
        public override void Up()
        {
            // The column is declared NOT NULL and no default value is given, so the value existing
            // rows first receive is not chosen by this code. The Sql call that follows overwrites
            // it in every row. That update can only run after this AddColumn, because queued
            // operations execute in call order, and the column must already exist when the update
            // runs.
            AddColumn("dbo.assegnazione_incarico", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            // The update has no WHERE clause, so every existing row is pointed at document id 1,
            // whatever else it holds. For example, a table with three rows ends up with
            // FK_DocumentoValutazioneRischio = 1 in all three. The foreign key added later in Up
            // checks these stored values. So dbo.DocumentoValutazioneRischio must already contain
            // a row with id 1 when this migration runs, or that AddForeignKey step fails.
            Sql("update assegnazione_incarico set FK_DocumentoValutazioneRischio = 1");
            // The same add-then-fill pair repeats for each remaining table. Only the table name
            // changes, and the value written is always 1, so all existing rows across the 34
            // tables end up tied to the same document.
            AddColumn("dbo.incarichi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update incarichi set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.incarichi_elenco_competenze", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update incarichi_elenco_competenze set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.incarichi_elenco_corsi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update incarichi_elenco_corsi set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.assegnazione_mansione", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update assegnazione_mansione set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.mansioni", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update mansioni set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.mansioni_elenco_attivita", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update mansioni_elenco_attivita set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.attivita", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update attivita set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.attivita_elenco_attrezzature", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update attivita_elenco_attrezzature set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.attrezzature", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update attrezzature set FK_DocumentoValutazioneRischio = 1");
            // Once the key exists, each row of gradi_rischio, danno_rischio and
            // probabilita_rischio also points at exactly one document. The column is NOT NULL, and
            // its value must match an existing id.
            AddColumn("dbo.gradi_rischio", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update gradi_rischio set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.danno_rischio", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update danno_rischio set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.probabilita_rischio", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update probabilita_rischio set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.rischi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update rischi set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.rischi_elenco_corsi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update rischi_elenco_corsi set FK_DocumentoValutazioneRischio = 1");
            // rischi_elenco_dpi and dpi each receive their own column. Nothing in this change
            // forces the values in one table to match those in the other. Right after Up they
            // agree only because every row in both was set to 1.
            AddColumn("dbo.rischi_elenco_dpi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update rischi_elenco_dpi set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.dpi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update dpi set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.rischi_elenco_sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update rischi_elenco_sorveglianza_sanitaria set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update sorveglianza_sanitaria set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.sorveglianza_sanitaria_elenco_esami", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update sorveglianza_sanitaria_elenco_esami set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.sorveglianza_sanitaria_elenco_visite", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update sorveglianza_sanitaria_elenco_visite set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.attivita_elenco_competenze", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update attivita_elenco_competenze set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.attivita_elenco_corsi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update attivita_elenco_corsi set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.attivita_elenco_luoghi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update attivita_elenco_luoghi set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.luoghi_lavoro", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update luoghi_lavoro set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.attivita_elenco_mezzi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update attivita_elenco_mezzi set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.mezzi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update mezzi set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.attivita_elenco_procedure", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update attivita_elenco_procedure set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.procedura", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update procedura set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.attivita_elenco_prodotti_chimici", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update attivita_elenco_prodotti_chimici set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.prodotti_chimici", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update prodotti_chimici set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.mansioni_elenco_competenze", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update mansioni_elenco_competenze set FK_DocumentoValutazioneRischio = 1");
            AddColumn("dbo.mansioni_elenco_corsi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update mansioni_elenco_corsi set FK_DocumentoValutazioneRischio = 1");
            // This is the last of the 34 add-and-fill pairs. From here on, every new column exists
            // and is filled before any index or key is created.
            AddColumn("dbo.mansioni_elenco_incarichi", "FK_DocumentoValutazioneRischio", c => c.Int(nullable: false));
            Sql("update mansioni_elenco_incarichi set FK_DocumentoValutazioneRischio = 1");
            // Creates a non-unique index on each new column, one per table, in the same order the
            // columns were added. No name is passed, so Entity Framework derives each index name
            // from the column name, and every table gets an index with the same name. That is
            // allowed because an index name only has to be unique within its table. DropIndex in
            // Down relies on the same derived name.
            CreateIndex("dbo.assegnazione_incarico", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.incarichi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.incarichi_elenco_competenze", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.incarichi_elenco_corsi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.assegnazione_mansione", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.mansioni", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.mansioni_elenco_attivita", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.attivita", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.attivita_elenco_attrezzature", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.attrezzature", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.gradi_rischio", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.danno_rischio", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.probabilita_rischio", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.rischi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.rischi_elenco_corsi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.rischi_elenco_dpi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.dpi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.rischi_elenco_sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.sorveglianza_sanitaria_elenco_esami", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.sorveglianza_sanitaria_elenco_visite", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.attivita_elenco_competenze", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.attivita_elenco_corsi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.attivita_elenco_luoghi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.luoghi_lavoro", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.attivita_elenco_mezzi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.mezzi", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.attivita_elenco_procedure", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.procedura", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.attivita_elenco_prodotti_chimici", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.prodotti_chimici", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.mansioni_elenco_competenze", "FK_DocumentoValutazioneRischio");
            CreateIndex("dbo.mansioni_elenco_corsi", "FK_DocumentoValutazioneRischio");
            // Last of the 34 indexes. Each foreign key column now has its own index, which helps
            // queries that filter these tables by document. It also helps the reference check the
            // database runs when a document row is deleted.
            CreateIndex("dbo.mansioni_elenco_incarichi", "FK_DocumentoValutazioneRischio");
            // Adds a constraint from each table's column to dbo.DocumentoValutazioneRischio.id. No
            // cascadeDelete argument is passed, so the database rejects deleting a document row
            // that any of these tables still references, rather than deleting the referencing
            // rows. The key name is derived from the dependent table, the column and the principal
            // table. DropForeignKey in Down derives it the same way, so the table names in the
            // matching calls must be identical. The order here differs from the column order
            // above, which does no harm because every column is already filled.
            AddForeignKey("dbo.incarichi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.incarichi_elenco_competenze", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.incarichi_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.assegnazione_incarico", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.mansioni", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.attivita", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.attrezzature", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.danno_rischio", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.gradi_rischio", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.probabilita_rischio", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.rischi_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.dpi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.rischi_elenco_dpi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.sorveglianza_sanitaria_elenco_esami", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.sorveglianza_sanitaria_elenco_visite", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.rischi_elenco_sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.attivita_elenco_attrezzature", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.attivita_elenco_competenze", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.attivita_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.luoghi_lavoro", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.attivita_elenco_luoghi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.mezzi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.attivita_elenco_mezzi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.procedura", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.attivita_elenco_procedure", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.attivita_elenco_prodotti_chimici", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.prodotti_chimici", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.mansioni_elenco_attivita", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.mansioni_elenco_competenze", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.mansioni_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            AddForeignKey("dbo.mansioni_elenco_incarichi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
            // Last of the 34 constraints. Once it succeeds, every table in the list is bound to
            // the document table. Any row inserted or updated must then carry a
            // FK_DocumentoValutazioneRischio value that exists as an id there.
            AddForeignKey("dbo.assegnazione_mansione", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio", "id");
        }
        
        /// <summary>
        /// Reverts Up by removing the constraints, then the indexes, then the columns. The order
        /// matters because the database will not drop a column while a foreign key or index still
        /// depends on it. The values stored in the columns are discarded, not saved. If Up runs
        /// again, it writes 1 into every row afresh.
        /// </summary>
        public override void Down()
        {
            // The constraints are dropped in the reverse of the order Up added them. Any order
            // would work, as long as all of them are gone before the columns are dropped. Passing
            // the principal table lets Entity Framework rebuild the default constraint name that
            // AddForeignKey used.
            DropForeignKey("dbo.assegnazione_mansione", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.mansioni_elenco_incarichi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.mansioni_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.mansioni_elenco_competenze", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.mansioni_elenco_attivita", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.prodotti_chimici", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attivita_elenco_prodotti_chimici", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attivita_elenco_procedure", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.procedura", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attivita_elenco_mezzi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.mezzi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attivita_elenco_luoghi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.luoghi_lavoro", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attivita_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attivita_elenco_competenze", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attivita_elenco_attrezzature", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.rischi_elenco_sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.sorveglianza_sanitaria_elenco_visite", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.sorveglianza_sanitaria_elenco_esami", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.rischi_elenco_dpi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.dpi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.rischi_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.rischi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.probabilita_rischio", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.gradi_rischio", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.danno_rischio", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attrezzature", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.attivita", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.mansioni", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.assegnazione_incarico", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.incarichi_elenco_corsi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            DropForeignKey("dbo.incarichi_elenco_competenze", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            // Once this last constraint is removed, none of the 34 tables blocks the deletion of
            // rows in the document table.
            DropForeignKey("dbo.incarichi", "FK_DocumentoValutazioneRischio", "dbo.DocumentoValutazioneRischio");
            // The column array passed here lets Entity Framework compute the same default index
            // name that CreateIndex produced in Up. An index that had been renamed by other means
            // would not be found this way.
            DropIndex("dbo.mansioni_elenco_incarichi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.mansioni_elenco_corsi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.mansioni_elenco_competenze", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.prodotti_chimici", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attivita_elenco_prodotti_chimici", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.procedura", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attivita_elenco_procedure", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.mezzi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attivita_elenco_mezzi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.luoghi_lavoro", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attivita_elenco_luoghi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attivita_elenco_corsi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attivita_elenco_competenze", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.sorveglianza_sanitaria_elenco_visite", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.sorveglianza_sanitaria_elenco_esami", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.sorveglianza_sanitaria", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.rischi_elenco_sorveglianza_sanitaria", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.dpi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.rischi_elenco_dpi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.rischi_elenco_corsi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.rischi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.probabilita_rischio", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.danno_rischio", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.gradi_rischio", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attrezzature", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attivita_elenco_attrezzature", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.attivita", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.mansioni_elenco_attivita", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.mansioni", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.assegnazione_mansione", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.incarichi_elenco_corsi", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.incarichi_elenco_competenze", new[] { "FK_DocumentoValutazioneRischio" });
            DropIndex("dbo.incarichi", new[] { "FK_DocumentoValutazioneRischio" });
            // After this drop every index is gone, so the columns can be removed without an index
            // still referring to them.
            DropIndex("dbo.assegnazione_incarico", new[] { "FK_DocumentoValutazioneRischio" });
            // Columns are dropped last, after the constraint and index on the same table are
            // already gone. The value each row held in the column is lost, but the rows themselves
            // remain.
            DropColumn("dbo.mansioni_elenco_incarichi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.mansioni_elenco_corsi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.mansioni_elenco_competenze", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.prodotti_chimici", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.attivita_elenco_prodotti_chimici", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.procedura", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.attivita_elenco_procedure", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.mezzi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.attivita_elenco_mezzi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.luoghi_lavoro", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.attivita_elenco_luoghi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.attivita_elenco_corsi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.attivita_elenco_competenze", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.sorveglianza_sanitaria_elenco_visite", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.sorveglianza_sanitaria_elenco_esami", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.rischi_elenco_sorveglianza_sanitaria", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.dpi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.rischi_elenco_dpi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.rischi_elenco_corsi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.rischi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.probabilita_rischio", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.danno_rischio", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.gradi_rischio", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.attrezzature", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.attivita_elenco_attrezzature", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.attivita", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.mansioni_elenco_attivita", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.mansioni", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.assegnazione_mansione", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.incarichi_elenco_corsi", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.incarichi_elenco_competenze", "FK_DocumentoValutazioneRischio");
            DropColumn("dbo.incarichi", "FK_DocumentoValutazioneRischio");
            // After this final drop, the 34 tables have the same columns they had before Up ran.
            DropColumn("dbo.assegnazione_incarico", "FK_DocumentoValutazioneRischio");
        }
    }
}
