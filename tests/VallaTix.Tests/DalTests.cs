/*
 * Data-layer tests run against an offline EF model that the constructor prepares before each test.
 * Two tests replay every migration's Up and Down only to record the operations they would issue.
 * They compare the foreign keys that remain with those in the store model EF builds for the
 * context, and check that Down undoes only what Up did. The other tests check the connection
 * settings, the SHA-1 helper, notifications when the current document changes, and the staging and
 * undoing of entity changes on a context that is never saved. Several tests read or change the
 * shared ModelGlobals.Instance, and the test that changes Server puts it back.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Data.Entity.Migrations.Model;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Interfaces;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Repository.Anagrafiche;
using Xunit;

namespace VallaTix.Tests
{
    public class DalTests
    {
        public DalTests()
        {
            // xUnit builds a new instance of the class for each test, so this runs before every
            // test.
            OfflineModel.Ensure();
        }

        /// <summary>
        /// Foreign keys are compared as "table.column-&gt;principal" strings, with "dbo." removed,
        /// so the migration side and the store-model side produce the same text.
        /// </summary>
        [Fact]
        public void Model_MapsEveryForeignKeyThatTheMigrationsLeaveInPlace()
        {
            // The foreign keys the migrations add and do not drop again, applied in Id order.
            var foreignKeys = new HashSet<string>();
            // EF migration Ids begin with a fixed-width timestamp, so ordinal order is the order
            // in which the migrations apply. This matters when a key is dropped and then added
            // again.
            foreach (var migration in Migrations().OrderBy(m => ((IMigrationMetadata)m).Id, StringComparer.Ordinal))
            {
                // Calling Up here only records operations and sends nothing to a database.
                foreach (var op in Operations(migration, true))
                {
                    var add = op as AddForeignKeyOperation;
                    var drop = op as DropForeignKeyOperation;
                    // A drop removes every key that starts with "table.column->", whatever its
                    // principal. For example, dropping dbo.rischi's FK_X removes
                    // "rischi.FK_X->anything". Single throws if an added key spans more than one
                    // column.
                    if (add != null)
                        foreignKeys.Add(Key(add.DependentTable, add.DependentColumns.Single(), add.PrincipalTable));
                    else if (drop != null)
                        foreignKeys.RemoveWhere(k => k.StartsWith(Key(drop.DependentTable, drop.DependentColumns.SingleOrDefault() ?? "", "")));
                }
            }

            // The same call also fills columns with every "table.column" in the store model, which
            // the checks below use.
            var mapped = MappedForeignKeys(out var columns);

            // The document key is kept as a plain column on most rows, with no navigation to the
            // document: there the column is enough.
            var missing = foreignKeys.Where(k => !mapped.Contains(k)
                && !(k.EndsWith(".FK_DocumentoValutazioneRischio->DocumentoValutazioneRischio") && columns.Contains(k.Substring(0, k.IndexOf("->")))));

            // This guards against a pass with nothing checked, as would happen if no migration
            // were found.
            Assert.NotEmpty(foreignKeys);
            // Comparing with an empty array makes a failure print the sorted list of keys that are
            // not mapped.
            Assert.Equal(new string[0], missing.OrderBy(k => k).ToArray());
            // A navigation that EF could not pair with its key property would add a column of its own.
            Assert.Empty(columns.Where(c => c.EndsWith("_id", StringComparison.Ordinal)));
        }

        /// <summary>
        /// Select is lazy, so each enumeration of the result creates new migration instances.
        /// </summary>
        private static IEnumerable<DbMigration> Migrations()
        {
            return typeof(ModelGlobals).Assembly.GetTypes()
                .Where(t => typeof(DbMigration).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (DbMigration)Activator.CreateInstance(t));
        }

        /// <summary>
        /// This returns the operations that one Up or Down call records on the given instance.
        /// </summary>
        private static List<MigrationOperation> Operations(DbMigration migration, bool up)
        {
            if (up)
                migration.Up();
            else
                migration.Down();
            // The recorded list is a non-public property of DbMigration, so it is read through
            // reflection. GetProperty gives null if no such property exists, and GetValue on that
            // null throws.
            var operations = typeof(DbMigration).GetProperty("Operations", BindingFlags.Instance | BindingFlags.NonPublic);
            return ((IEnumerable<MigrationOperation>)operations.GetValue(migration)).ToList();
        }

        [Fact]
        public void Migrations_RollBackOnlyWhatTheyApplied_AndFillNewKeysOfExistingRows()
        {
            var faults = new List<string>();
            foreach (var migration in Migrations())
            {
                var type = migration.GetType();
                var up = Operations(migration, true);
                // Down runs on a new instance, so its list holds only Down's operations and none
                // carried over from the Up call above.
                var down = Operations((DbMigration)Activator.CreateInstance(type), false);
                // Here table names keep the "dbo." prefix. Both sides of each comparison use the
                // same form, so they still match.
                Func<IEnumerable<MigrationOperation>, IEnumerable<string>> added = ops => ops.OfType<AddColumnOperation>().Select(o => o.Table + "." + o.Column.Name);
                Func<IEnumerable<MigrationOperation>, IEnumerable<string>> dropped = ops => ops.OfType<DropColumnOperation>().Select(o => o.Table + "." + o.Name);

                // Down adds back only the columns Up dropped, and drops only those Up added.
                faults.AddRange(added(down).Except(dropped(up)).Concat(dropped(down).Except(added(up))).Select(c => type.Name + " Down: " + c));

                // A required key column added to a table that may hold rows gets a value for them
                // (a default or an update) before its foreign key is checked.
                var keys = up.OfType<AddForeignKeyOperation>().Select(o => o.DependentTable + "." + o.DependentColumns.Single());
                // For example, a non-nullable key column added with no default counts as filled
                // only if some SQL operation of the same Up names the table and either starts with
                // "delete" or names the column.
                var unfilled = up.OfType<AddColumnOperation>()
                    .Where(o => o.Column.IsNullable == false && o.Column.DefaultValue == null && keys.Contains(o.Table + "." + o.Column.Name))
                    .Where(o => !up.OfType<SqlOperation>().Any(s => s.Sql.Contains(o.Table.Replace("dbo.", "")) && (s.Sql.StartsWith("delete") || s.Sql.Contains(o.Column.Name))));
                faults.AddRange(unfilled.Select(o => type.Name + " Up: " + o.Table + "." + o.Column.Name));
            }
            // Every fault from every migration goes into the message, one per line, so a single
            // run shows them all.
            Assert.True(faults.Count == 0, string.Join("\n", faults));
        }

        /// <summary>
        /// For example, ("dbo.rischi", "FK_X", "dbo.doc") gives "rischi.FK_X-&gt;doc". Removing
        /// "dbo." makes migration names match the store model's Table attribute, which carries no
        /// schema.
        /// </summary>
        private static string Key(string dependentTable, string column, string principalTable)
        {
            return dependentTable.Replace("dbo.", "") + "." + column + "->" + principalTable.Replace("dbo.", "");
        }

        /// <summary>
        /// Foreign keys and columns of the SQL Server store model that EF builds for TELLEZAModel.
        /// </summary>
        private static HashSet<string> MappedForeignKeys(out List<string> columns)
        {
            // The using block disposes the writer before edmx is read, so the EDMX text is flushed
            // in full by then.
            var edmx = new StringWriter();
            using (var db = OfflineModel.NewContext())
            using (var writer = XmlWriter.Create(edmx))
                EdmxWriter.WriteEdmx(db, writer);

            // The first child of StorageModels is the store schema. Its namespace is taken from
            // the element itself, so the lookups below do not depend on which schema version is
            // written.
            var schema = XDocument.Parse(edmx.ToString()).Descendants().First(e => e.Name.LocalName == "StorageModels").Elements().First();
            XNamespace ns = schema.Name.Namespace;
            // This maps each entity type to its table, for example "Self.rischi" to "rischi".
            // ToDictionary throws if an entity type appears twice.
            var tables = schema.Descendants(ns + "EntitySet").ToDictionary(s => s.Attribute("EntityType").Value.Replace("Self.", ""), s => s.Attribute("Table").Value);
            columns = schema.Elements(ns + "EntityType")
                .SelectMany(t => t.Elements(ns + "Property").Select(p => tables[t.Attribute("Name").Value] + "." + p.Attribute("Name").Value))
                .ToList();

            var result = new HashSet<string>();
            // Each association's ends give the role-to-table mapping. Its referential constraint
            // names the principal role and the dependent's key property, and only the first
            // PropertyRef is read, so each key is treated as one column.
            foreach (var association in schema.Elements(ns + "Association"))
            {
                var ends = association.Elements(ns + "End").ToDictionary(e => e.Attribute("Role").Value, e => tables[e.Attribute("Type").Value.Replace("Self.", "")]);
                var constraint = association.Element(ns + "ReferentialConstraint");
                var principal = constraint.Element(ns + "Principal").Attribute("Role").Value;
                var dependent = constraint.Element(ns + "Dependent");
                result.Add(Key(ends[dependent.Attribute("Role").Value], dependent.Element(ns + "PropertyRef").Attribute("Name").Value, ends[principal]));
            }
            return result;
        }

        [Fact]
        public void SqlBuilder_IsBuiltOnceFromTheSettingsWithSqlAuthenticationAndMars()
        {
            // The builder is read before Server is changed: the test shows that a later change
            // does not rebuild it or alter its DataSource.
            var builder = ModelGlobals.Instance.SqlBuilder;
            ModelGlobals.Instance.Server = "altro";
            try
            {
                Assert.Same(builder, ModelGlobals.Instance.SqlBuilder);
                Assert.Equal("localhost", builder.DataSource);
                Assert.Equal("TELLEZA", builder.InitialCatalog);
                Assert.Equal("utente", builder.UserID);
                Assert.Equal("segreta", builder.Password);
                Assert.False(builder.IntegratedSecurity);
                Assert.True(builder.MultipleActiveResultSets);
            }
            finally
            {
                // The singleton is shared with the other tests, so Server goes back to the value
                // the assertions above expect.
                ModelGlobals.Instance.Server = "localhost";
            }
        }

        [Fact]
        public void GetHashString_IsTheUppercaseSha1HexOfTheText()
        {
            // The expected value is the SHA-1 digest of "abc" written as 40 uppercase hex digits
            // with no separators.
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", ModelGlobals.GetHashString("abc"));
        }

        /// <summary>
        /// It counts how many change notifications it receives.
        /// </summary>
        private class Schermata : INeedDocumentoRischioChangedNotifications
        {
            public int Notifiche;

            public void DocumentoRischioChanged()
            {
                Notifiche++;
            }
        }

        [Fact]
        public void DocumentChange_NotifiesSubscribersUntilTheyLeave_AndNewRowsTakeTheCurrentDocument()
        {
            var schermata = new Schermata();
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(schermata);
            // Only this change happens while the screen is subscribed, so the count below is 1.
            ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente = 7;
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(schermata);
            // This value stays in the shared singleton after the test, and each row created below
            // takes it as its document key.
            ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente = 8;

            Assert.Equal(1, schermata.Notifiche);
            Assert.Equal(8, new rischi().FK_DocumentoValutazioneRischio);
            Assert.Equal(8, new attivita_elenco_rischi().FK_DocumentoValutazioneRischio);
            Assert.Equal(8, new mansioni().FK_DocumentoValutazioneRischio);
            Assert.Equal(8, new sorveglianza_sanitaria().FK_DocumentoValutazioneRischio);
            Assert.Equal(8, new sorveglianza_sanitaria_elenco_visite().FK_DocumentoValutazioneRischio);
        }

        [Fact]
        public void NewTrainingEvent_TakesTopicsBeforeItIsSaved()
        {
            var evento = new evento_formazione();
            // A new event gives an empty string, not null, before any topic is added.
            Assert.Equal("", evento.ElencoArgomenti);

            // The topic is seen through ElencoArgomenti at once, without saving the event or
            // attaching it to a context.
            evento.Argomenti.Add(new evento_formazione_elenco_argomenti { Argomento = new argomenti_corsi { nome = "Rischio elettrico" } });

            Assert.Equal("Rischio elettrico", evento.ElencoArgomenti);
        }

        [Fact]
        public void Repositories_StageAddsAndDeletesWithoutSaving()
        {
            using (var db = OfflineModel.NewContext())
            {
                var nuovo = new rischi { nome = "Rumore" };
                // Attaching the existing rows first makes the context track them as Unchanged, so
                // each Delete below starts from a known state. Nothing is saved, so no change
                // reaches a database.
                RischiRepository.Add(db, nuovo);
                var esistente = new esame { id = 1, descrizione = "Audiometria" };
                db.Esami.Attach(esistente);
                TipologieEsamiRepository.Delete(db, esistente);
                var corso = new corsi { id = 2, nome = "Antincendio" };
                db.Corsi.Attach(corso);
                CorsiRepository.Delete(db, corso);

                Assert.Equal(EntityState.Added, db.Entry(nuovo).State);
                Assert.Equal(EntityState.Deleted, db.Entry(esistente).State);
                // The courses repository marks the row as deleted and leaves it Modified, whereas
                // the exam-type repository removes its row and leaves it Deleted.
                Assert.True(corso.IsDeleted);
                Assert.Equal(EntityState.Modified, db.Entry(corso).State);
            }
        }

        [Fact]
        public void Undo_RevertsAddedAndModifiedRows_WhichAloneCanBeUndone()
        {
            using (var db = OfflineModel.NewContext())
            {
                var nuovo = new qualifiche { descrizione = "Operaio" };
                db.Qualifiche.Add(nuovo);
                var modificato = new qualifiche { id = 3, descrizione = "Impiegato" };
                db.Qualifiche.Attach(modificato);
                // A row attached and not yet changed is Unchanged, which cannot be undone.
                Assert.False(DALExtensionMethods.CanUndoEntity(db, modificato));
                modificato.descrizione = "Quadro";
                Assert.True(DALExtensionMethods.CanUndoEntity(db, nuovo));
                Assert.True(DALExtensionMethods.CanUndoEntity(db, modificato));
                // A null entity or a null context gives false rather than throwing.
                Assert.False(DALExtensionMethods.CanUndoEntity(db, null));
                Assert.False(DALExtensionMethods.CanUndoEntity(null, nuovo));

                // Undo detaches the added row and restores the modified row's original values, so
                // the row is Unchanged again. Undo on null changes nothing and does not throw.
                db.Undo(nuovo);
                db.Undo(modificato);
                db.Undo(null);

                Assert.Equal(EntityState.Detached, db.Entry(nuovo).State);
                Assert.Equal(EntityState.Unchanged, db.Entry(modificato).State);
                Assert.Equal("Impiegato", modificato.descrizione);
            }
        }
    }
}
