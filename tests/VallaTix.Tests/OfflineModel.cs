using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.SqlServer;
using System.Reflection;
using System.Reflection.Emit;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VallaTix.Tests
{
    /// <summary>
    /// Test-only setup: the SQL Server model is built with a fixed manifest token and no database
    /// initializer, so no connection is ever opened. ModelGlobals gets its connection settings as
    /// LoginViewModel gives them, before anything reads SqlBuilder. Mono has no WPF: EF reads every
    /// type of the DAL, and RischiReportHelper holds a System.Windows.Media.Color, so there the type
    /// is given from an assembly made in memory.
    /// </summary>
    public static class OfflineModel
    {
        private static Assembly presentationCore;

        static OfflineModel()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => e.Name.StartsWith("PresentationCore,") ? PresentationCoreColor() : null;
            DbConfiguration.SetConfiguration(new OfflineConfiguration());
            ModelGlobals.Instance.Server = "localhost";
            ModelGlobals.Instance.Catalog = "TELLEZA";
            ModelGlobals.Instance.User = "utente";
            ModelGlobals.Instance.Pwd = "segreta";
        }

        private static Assembly PresentationCoreColor()
        {
            if (presentationCore == null)
            {
                var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationCore"), AssemblyBuilderAccess.Run);
                assembly.DefineDynamicModule("PresentationCore")
                    .DefineType("System.Windows.Media.Color", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.SequentialLayout, typeof(ValueType))
                    .CreateType();
                presentationCore = assembly;
            }
            return presentationCore;
        }

        /// <summary>
        /// Runs the setup above, once.
        /// </summary>
        public static void Ensure()
        {
        }

        public static TELLEZAModel NewContext()
        {
            return ModelGlobals.Instance.GetNewDBModel();
        }

        private class OfflineConfiguration : DbConfiguration
        {
            public OfflineConfiguration()
            {
                SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
                SetManifestTokenResolver(new FixedManifestToken());
                SetDatabaseInitializer<TELLEZAModel>(null);
            }
        }

        private class FixedManifestToken : IManifestTokenResolver
        {
            public string ResolveManifestToken(DbConnection connection)
            {
                return "2008";
            }
        }
    }
}
