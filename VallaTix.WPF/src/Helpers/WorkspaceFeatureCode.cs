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
        static List<WorkspaceFeatureItem> _lstWorkspaceFeatureCode;

        public static List<WorkspaceFeatureItem> LstWorkspaceFeatureCode
        {
            get
            {
                try
                {
                    // The list is built once from the database and cached; later calls return the
                    // same list without querying again.
                    if (_lstWorkspaceFeatureCode == null)
                    {
                        Assembly targetAssembly = null;
                        Type objType = null;
                        _lstWorkspaceFeatureCode = new List<WorkspaceFeatureItem>();
                        // Each feature row names a module assembly and a full type name; they are
                        // resolved to a Type here so workspaces can be created by code later.
                        var model = DAL.ModelGlobals.Instance.GetNewDBModel();

                        var workspaces = model.FeatureApplicative.ToList();
                        Assembly ThisAssembly = Assembly.GetExecutingAssembly();
                        foreach (var workspace in workspaces)
                        {

                            var _featureCode = workspace.CodiceFeature;
                            var _resource = workspace.Classe;
                            var _featureAssemblyName = workspace.Modulo.AssemblyName;

                            // Assemblies referenced by this one are tried first, then assemblies
                            // already loaded in the current AppDomain.
                            var AssemblyRef = ThisAssembly.GetReferencedAssemblies().FirstOrDefault(x => x.Name == _featureAssemblyName);
                            if (AssemblyRef != null)
                            {
                                targetAssembly = Assembly.Load(AssemblyRef.FullName);
                                objType = targetAssembly.GetTypes().FirstOrDefault(x => x.FullName == _resource);
                            }
                            else
                            {
                                var Asms = AppDomain.CurrentDomain.GetAssemblies();
                                var Asm = Asms.FirstOrDefault();
                                var AsmName = Asm.GetName().Name;

                                var pippo = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == _featureAssemblyName);
                                if (pippo != null)
                                {
                                    targetAssembly = Assembly.Load(pippo.FullName);
                                    AssemblyRef = targetAssembly.GetName();
                                    objType = targetAssembly.GetTypes().FirstOrDefault(x => x.FullName == _resource);

                                }
                            }
                            // When neither lookup finds the type, the calling assembly is searched
                            // as a last resort.
                            if (AssemblyRef == null || objType == null)
                            {
                                var root = Assembly.GetCallingAssembly();
                                targetAssembly = Assembly.Load(root.FullName);
                                objType = targetAssembly.GetTypes().FirstOrDefault(x => x.FullName == _resource);
                            }
                            if (objType == null) Console.WriteLine(_resource);

                            // An item is added even when the type was not found, so Tipo may be
                            // null; the constructor also receives the class name as the code and
                            // the feature code as the title.
                            WorkspaceFeatureItem item = new WorkspaceFeatureItem(objType, _resource, _featureCode);
                            _lstWorkspaceFeatureCode.Add(item);

                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Errore caricamento feature" + ex, "Errore", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return _lstWorkspaceFeatureCode;


            }

        }
    }

    public class WorkspaceFeatureItem
    {
        public WorkspaceFeatureItem(Type _tipo, string _codiceFeature, string _titoloFeature)
        {
            Tipo = _tipo;
            CodiceFeature = _codiceFeature;
            TitoloFeature = _titoloFeature;
        }
        public Type Tipo { get; set; }
        public string CodiceFeature { get; set; }
        public string TitoloFeature { get; set; }
    }

}
