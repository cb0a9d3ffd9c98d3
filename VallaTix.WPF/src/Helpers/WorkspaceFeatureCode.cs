/*
 * Builds, once and lazily, a cached list that maps each FeatureApplicative row from the database
 * to a .NET Type, using the row's class name and its module's assembly name. For each row the
 * assembly is searched first among those referenced by the executing assembly, then among those
 * already loaded in the AppDomain, and last in the calling assembly. WorkspaceFeatureItem carries
 * the result, and WorkspaceHelper looks items up in this list by class name. Errors show a message
 * box instead of propagating.
 */
using VallaTix.DAL.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace VallaTix.WPF.Helpers
{
    public static class WorkspaceFeatureCode
    {
        /// <summary>
        /// Null until the first read of LstWorkspaceFeatureCode; after that it is only ever added
        /// to, so later database changes are not picked up.
        /// </summary>
        static List<WorkspaceFeatureItem> _lstWorkspaceFeatureCode;

        public static List<WorkspaceFeatureItem> LstWorkspaceFeatureCode
        {
            get
            {
                try
                {
                    if (_lstWorkspaceFeatureCode == null)
                    {
                        Assembly targetAssembly = null;
                        Type objType = null;
                        // Assigned before any database or reflection call, so the getter never
                        // returns null after its first run, even if one of those calls throws.
                        _lstWorkspaceFeatureCode = new List<WorkspaceFeatureItem>();
                        var model = DAL.ModelGlobals.Instance.GetNewDBModel();

                        var workspaces = model.FeatureApplicative.ToList();
                        Assembly thisAssembly = Assembly.GetExecutingAssembly();
                        foreach (var workspace in workspaces)
                        {

                            var codiceFeature = workspace.CodiceFeature;
                            var classe = workspace.Classe;
                            var featureAssemblyName = workspace.Modulo.AssemblyName;

                            // First lookup: match by simple name among the references compiled
                            // into the executing assembly.
                            var assemblyRef = thisAssembly.GetReferencedAssemblies().FirstOrDefault(x => x.Name == featureAssemblyName);
                            if (assemblyRef != null)
                            {
                                targetAssembly = Assembly.Load(assemblyRef.FullName);
                                objType = targetAssembly.GetTypes().FirstOrDefault(x => x.FullName == classe);
                            }
                            else
                            {
                                // Second lookup: an assembly already loaded in the AppDomain, for
                                // modules not referenced at compile time.
                                var loadedAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == featureAssemblyName);
                                if (loadedAssembly != null)
                                {
                                    targetAssembly = Assembly.Load(loadedAssembly.FullName);
                                    assemblyRef = targetAssembly.GetName();
                                    objType = targetAssembly.GetTypes().FirstOrDefault(x => x.FullName == classe);

                                }
                            }
                            // Last fallback when neither lookup found the assembly or the class in
                            // it; GetCallingAssembly is the assembly whose code read this
                            // property.
                            if (assemblyRef == null || objType == null)
                            {
                                var root = Assembly.GetCallingAssembly();
                                targetAssembly = Assembly.Load(root.FullName);
                                objType = targetAssembly.GetTypes().FirstOrDefault(x => x.FullName == classe);
                            }
                            // Unresolved class names are only written to the console; the row is
                            // still added below.
                            if (objType == null) Console.WriteLine(classe);

                            // An item is added even when the type was not found, so Tipo may be
                            // null.
                            WorkspaceFeatureItem item = new WorkspaceFeatureItem(objType, classe, codiceFeature);
                            _lstWorkspaceFeatureCode.Add(item);

                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the loop, and because the field is already non-null, later
                    // reads return the partial list without retrying.
                    MessageBox.Show("Errore caricamento feature" + ex, "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                return _lstWorkspaceFeatureCode;


            }

        }
    }

    /// <summary>
    /// Pairs a resolved Type with the class name it was searched by and its feature code.
    /// </summary>
    public class WorkspaceFeatureItem
    {
        public WorkspaceFeatureItem(Type tipo, string classe, string codiceFeature)
        {
            Tipo = tipo;
            Classe = classe;
            CodiceFeature = codiceFeature;
        }
        /// <summary>
        /// Null when the class was not found in any of the three assemblies searched.
        /// </summary>
        public Type Tipo { get; set; }
        public string Classe { get; set; }
        public string CodiceFeature { get; set; }
    }

}
