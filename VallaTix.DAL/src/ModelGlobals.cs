/*
 * Holds process-wide data-layer state in one singleton: database connection settings, the current
 * risk-assessment document and its change subscribers, the logged-in user and the permission list.
 * Server, Catalog, User and Pwd must be set before SqlBuilder is first read, because the builder
 * is created once from them and then reused by GetNewDBModel and TryUpdateDb. TryUpdateDb walks
 * the migration types of the DAL assembly and checks each against __MigrationHistory. It applies
 * the missing ones with an Entity Framework DbMigrator and then hands its accumulated log text to
 * SendUpdateLog, which writes the text to a local file and uploads it over FTP.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using VallaTix.DAL.Interfaces;
using VallaTix.DAL.Model;

namespace VallaTix.DAL
{
    public sealed class ModelGlobals
    {
        private static readonly ModelGlobals instance = new ModelGlobals();

        private string _server;
        private string _catalog;
        private string user;
        private string pwd;
        private SqlConnectionStringBuilder _sqlBuilder;
        private int _idDocumentoValutazioneRischioCorrente;
        private bool _docValutazioneRischioBloccato;
        private List<Helpers.PermissionHelperClass> _lstPermessi;

        /// <summary>
        /// An explicit static constructor keeps the type from being marked beforefieldinit, so the
        /// singleton is created at the first access to the class rather than at an arbitrary
        /// earlier point.
        /// </summary>
        static ModelGlobals()
        {
        }

        private ModelGlobals()
        {
        }

        public static ModelGlobals Instance => instance;

        public string Server
        {
            get { return _server; }
            set { _server = value; }
        }

        public string Catalog
        {
            get { return _catalog; }
            set { _catalog = value; }
        }

        public string User
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// Each call returns a new context that the caller owns and must dispose; reading
        /// SqlBuilder here triggers its one-time build if it has not happened yet.
        /// </summary>
        public TELLEZAModel GetNewDBModel()
        {
            return new TELLEZAModel(SqlBuilder.ToString());
        }

        public string Pwd
        {
            get { return pwd; }
            set { pwd = value; }
        }

        public SqlConnectionStringBuilder SqlBuilder
        {
            get
            {
                // The builder is created only on first access, so later changes to Server,
                // Catalog, User or Pwd have no effect on it; MultipleActiveResultSets lets several
                // readers stay open on one connection.
                if (_sqlBuilder == null)
                {
                    _sqlBuilder = new SqlConnectionStringBuilder();

                    _sqlBuilder.DataSource = Instance.Server;
                    _sqlBuilder.InitialCatalog = Instance.Catalog;
                    _sqlBuilder.IntegratedSecurity = false;
                    _sqlBuilder.UserID = Instance.User;
                    _sqlBuilder.Password = Instance.Pwd;
                    _sqlBuilder.MultipleActiveResultSets = true;
                }
                return _sqlBuilder;
            }
        }

        public void TryUpdateDb()
        {
            // Text accumulates here through every step; both catch blocks append the exception and
            // fall through, so SendUpdateLog runs on success and on failure alike.
            string logUpdate = "";
            try
            {
                Migrations.Configuration configuration = new Migrations.Configuration();
                // A separate copy of the builder has its password replaced, so the logged
                // connection string does not carry the real one while the shared builder stays
                // unchanged.
                SqlConnectionStringBuilder logBuilder = new SqlConnectionStringBuilder(Instance.SqlBuilder.ToString());
                logBuilder.Password = "*****";
                logUpdate += string.Format("Stringa di connessiona al db: {0}\r\n", logBuilder.ToString());
                // Points the migrator at the same database as SqlBuilder instead of at a
                // connection string from configuration.
                configuration.TargetDatabase = new DbConnectionInfo(Instance.SqlBuilder.ToString(), "System.Data.SqlClient");
                //proviamo a recuperare le migrations
                try
                {
                    // Only an assembly already loaded in the AppDomain is found; if none matches,
                    // no migration runs and the log holds just the connection string.
                    Assembly dalAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == "VallaTix.DAL");
                    if (dalAssembly != null)
                    {
                        logUpdate += "Verifica delle migrations presenti nel DAL\r\n";
                        // Every exported type whose full name contains the Migrations namespace
                        // text is treated as a migration; an exception at any step jumps to the
                        // inner catch, so the types after a failing one are skipped in this call.
                        foreach (Type type in dalAssembly.ExportedTypes.Where(x => x.FullName.Contains("VallaTix.DAL.Migrations")))
                        {
                            //vediamo se gà c'è nel db
                            logUpdate += string.Format("Nome classe: {0}\r\n", type.FullName);
                            Console.WriteLine(type.FullName);
                            // The last segment of the full name is the class name, e.g. a type
                            // VallaTix.DAL.Migrations.AddCorsi gives AddCorsi.
                            string migrationName = type.FullName.Split('.').Last();
                            // Starts as true so that, when the history table does not exist yet,
                            // every migration type is run.
                            Boolean eseguiMigrazione = true;
                            using (SqlConnection conn = new SqlConnection(Instance.SqlBuilder.ToString()))
                            using (SqlCommand cmdExistsTable = new SqlCommand())
                            {
                                logUpdate += "Check presenza tabella __MigrationHistory su database\r\n";
                                // OBJECT_ID yields NULL when no user table has that name, so the
                                // query returns exactly one row holding 1 or 0.
                                cmdExistsTable.CommandText = "IF OBJECT_ID (N'__MigrationHistory', N'U') IS NOT NULL SELECT 1 AS res ELSE SELECT 0 AS res;";
                                cmdExistsTable.CommandType = CommandType.Text;
                                cmdExistsTable.Connection = conn;
                                conn.Open();
                                SqlDataReader rdr = cmdExistsTable.ExecuteReader();
                                rdr.Read();
                                int numResult = rdr.GetInt32(0);
                                rdr.Close();
                                conn.Close();
                                //esiste la table
                                if (numResult == 1)
                                {
                                    logUpdate += "Tabella già presente, almeno una migrazione sul db è stata eseguita\r\n";
                                    // The same command and connection are reused; the % on both
                                    // sides matches any MigrationId that contains the class name,
                                    // such as an id made of a prefix, an underscore and the name.
                                    cmdExistsTable.CommandText = "select count(*) from __MigrationHistory where MigrationId like @migrationName";
                                    cmdExistsTable.Parameters.AddWithValue("@migrationName", "%" + migrationName + "%");
                                    conn.Open();
                                    rdr = cmdExistsTable.ExecuteReader();
                                    rdr.Read();
                                    numResult = rdr.GetInt32(0);
                                    if (numResult == 0)
                                    {
                                        eseguiMigrazione = true; //non l'ha ancora fatta
                                        logUpdate += "Migrazione non trovata, da eseguire\r\n";
                                    }
                                    else
                                    {
                                        logUpdate += "Migrazione già effettuata\r\n";
                                        eseguiMigrazione = false;
                                    }
                                    rdr.Close();
                                    conn.Close();
                                }
                                else
                                {
                                    logUpdate += "Tabella non presente, nessuna migrazione mai eseguita\r\n";
                                }
                                conn.Close();
                            }

                            if (eseguiMigrazione)
                            {
                                logUpdate += string.Format("Esecuzione migrazione con nome {0}\r\n", migrationName);
                                // DbMigrator.Update with a target brings the database to that
                                // named migration, applying any pending earlier ones on the way.
                                DbMigrator dbMigrator = new DbMigrator(configuration);
                                dbMigrator.Update(migrationName);
                                logUpdate += string.Format("Migrazione {0} eseguita correttamente\r\n", migrationName);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    logUpdate += string.Format("Errore aggiornamento database: {0}\r\n", ex.ToString());
                }
            }
            catch (Exception ex)
            {
                logUpdate += string.Format("Errore aggiornamento database: {0}\r\n", ex.ToString());
            }
            SendUpdateLog(logUpdate);
        }

        private void SendUpdateLog(string logUpdate)
        {
            try
            {
                // A new GUID gives a unique name on every call, so the Exists check almost never
                // finds a file.
                string updateLogFile = Guid.NewGuid().ToString() + ".txt";
                string updateLogPath = AppDomain.CurrentDomain.BaseDirectory;
                updateLogPath += "\\" + updateLogFile;
                if (File.Exists(updateLogPath)) File.Delete(updateLogPath);

                StreamWriter sw = new StreamWriter(updateLogPath);
                // Records the Windows account name the process runs under.
                string nomePdc = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                sw.WriteLine("Utente: " + nomePdc);
                sw.WriteLine("Data: " + DateTime.Now.ToLongDateString());
                sw.Write(logUpdate);
                sw.Close();

                // The remote file takes the same name as the local one; the local copy is left in
                // the base directory afterwards.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://logs.example/Log/" + updateLogFile);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Credentials = new NetworkCredential("<FTP_USER>", "<FTP_PASSWORD>");
                StreamReader sourceStream = new StreamReader(updateLogPath);
                // The file is read back from disk and encoded as UTF-8; ContentLength must equal
                // the number of bytes written to the request stream.
                byte[] fileContents = Encoding.UTF8.GetBytes(sourceStream.ReadToEnd());
                sourceStream.Close();
                request.ContentLength = fileContents.Length;

                var requestStream = request.GetRequestStream();
                requestStream.Write(fileContents, 0, fileContents.Length);
                requestStream.Close();

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Console.WriteLine("Upload File Complete, status {0}", response.StatusDescription);
                response.Close();
            }
            catch (Exception ex)
            {
                // Any failure in writing or uploading is only printed to the console and never
                // reaches the caller.
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Duplicate subscriptions are allowed and each copy is notified; unsubscribing removes
        /// only the first matching entry.
        /// </summary>
        private IList<INeedDocumentoRischioChangedNotifications> _lstSubscribers = new List<INeedDocumentoRischioChangedNotifications>();

        public void SubscribeDocumentoRischioChangedNotification(INeedDocumentoRischioChangedNotifications subscriber)
        {
            _lstSubscribers.Add(subscriber);
        }

        public void UnSubscribeDocumentoRischioChangedNotification(INeedDocumentoRischioChangedNotifications subscriber)
        {
            _lstSubscribers.Remove(subscriber);
        }

        public int IdDocumentoValutazioneRischioCorrente
        {
            get {return _idDocumentoValutazioneRischioCorrente;}
            set
            {
                // Every assignment notifies all subscribers in registration order, even when the
                // value is unchanged; a subscriber that subscribes or unsubscribes inside its
                // callback changes the list during the foreach, which throws
                // InvalidOperationException.
                _idDocumentoValutazioneRischioCorrente = value;
                foreach (var subscriber in _lstSubscribers)
                {
                    subscriber.DocumentoRischioChanged();
                }
            }
        }

        /// <summary>
        /// A plain flag; unlike the document id, setting it notifies nobody.
        /// </summary>
        public bool DocValutazioneRischioBloccato
        {
            get { return _docValutazioneRischioBloccato; }
            set { _docValutazioneRischioBloccato = value; }
        }

        public static byte[] GetHash(string inputString)
        {
            // SHA-1 produces 20 bytes whatever the length of the input.
            HashAlgorithm algorithm = SHA1.Create();
            return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        public static string GetHashString(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            // X2 writes each byte as two uppercase hex digits, so the result is always 40
            // characters; a byte of 10 becomes 0A.
            foreach (byte b in GetHash(inputString))
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// Utente loggato 
        /// </summary>
        public adm_Utente Utente { get; set; }

        public List<Helpers.PermissionHelperClass> LstPermessi
        {
            get
            {
                // Created lazily and exposed without a setter, so every caller adds to and reads
                // from this one shared list.
                if (_lstPermessi == null)
                    _lstPermessi = new List<Helpers.PermissionHelperClass>();
                return _lstPermessi;
            }
        }
    }
}
