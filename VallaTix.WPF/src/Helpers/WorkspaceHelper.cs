using System;
using System.Linq;
using System.Windows;

namespace VallaTix.WPF.Helpers
{
    public static class WorkspaceHelper
    {
        /// <summary>
        /// Returns null for an empty feature, an unknown code, a feature with no resolved type, or
        /// a creation failure.
        /// </summary>
        public static EVNODOR.WPFUtils.ViewModel.WorkspaceViewModel GetWorkspaceByFeature(string feature)
        {
            EVNODOR.WPFUtils.ViewModel.WorkspaceViewModel vm = null;
            try
            {
                if (string.IsNullOrEmpty(feature))
                    return null;

                Type objType = null;
                var wrk = WorkspaceFeatureCode.LstWorkspaceFeatureCode.FirstOrDefault(x => x.CodiceFeature == feature);
                if (wrk != null)
                {
                    objType = wrk.Tipo;
                }

                if (objType != null)
                {
                    try
                    {
                        // Needs a public parameterless constructor; a type that is not a
                        // WorkspaceViewModel throws on the cast and is reported in the inner
                        // catch.
                        object obj = Activator.CreateInstance(objType);
                        vm = (EVNODOR.WPFUtils.ViewModel.WorkspaceViewModel)obj;
                    }
                    catch (Exception ex)
                    {

                        MessageBox.Show("Errore caricamento workspace da feature" + ex, "Errore", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore caricamento workspace da feature" + ex, "Errore", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return vm;
        }

    }
}
