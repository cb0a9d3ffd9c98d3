/*
 * Creates a workspace view model from a feature class name, finding its Type in the cached
 * WorkspaceFeatureCode list and instantiating it with Activator, with any failure shown in a
 * message box.
 */
using System;
using System.Linq;
using System.Windows;

namespace VallaTix.WPF.Helpers
{
    public static class WorkspaceHelper
    {
        /// <summary>
        /// Returns null for an empty class name, an unknown class, a feature with no resolved type, or
        /// a creation failure.
        /// </summary>
        public static EVNODOR.WPFUtils.ViewModel.WorkspaceViewModel GetWorkspaceByFeature(string classe)
        {
            EVNODOR.WPFUtils.ViewModel.WorkspaceViewModel vm = null;
            try
            {
                if (string.IsNullOrEmpty(classe))
                    return null;

                Type objType = null;
                // The first read of this list loads it from the database; matching is exact and
                // case-sensitive, and with duplicate class names the first item wins.
                var wrk = WorkspaceFeatureCode.LstWorkspaceFeatureCode.FirstOrDefault(x => x.Classe == classe);
                if (wrk != null)
                {
                    objType = wrk.Tipo;
                }

                if (objType != null)
                {
                    try
                    {
                        // Needs a public parameterless constructor; a type that is not a
                        // WorkspaceViewModel throws InvalidCastException, which is caught here, so
                        // vm stays null.
                        vm = (EVNODOR.WPFUtils.ViewModel.WorkspaceViewModel)Activator.CreateInstance(objType);
                    }
                    catch (Exception ex)
                    {

                        MessageBox.Show("Errore caricamento workspace da feature" + ex, "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

            }
            catch (Exception ex)
            {
                // Covers failures while the feature list is being read or searched.
                MessageBox.Show("Errore caricamento workspace da feature" + ex, "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return vm;
        }

    }
}
