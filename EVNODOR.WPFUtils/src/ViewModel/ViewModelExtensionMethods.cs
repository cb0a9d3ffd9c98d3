/*
 * Extension helpers for view models. NameOf returns a lambda's member name through
 * Utilities.GetPropertyName. Undo passes a DbContext and an entity on to DALExtensionMethods.Undo
 * unchanged.
 */
using System;
using System.Data.Entity;
using System.Linq.Expressions;
using EVNODOR.Commons.ExtensionMethods;

namespace EVNODOR.WPFUtils.ViewModel
{
    public static class ViewModelExtensionMethods
    {
        public static string NameOf<T>(this T obj, Expression<Func<T, object>> property)
        {
            return Utilities.GetPropertyName(property);
        }

        /// <summary>
        /// Reverts one entity in the context (see DALExtensionMethods.Undo).
        /// </summary>
        public static void Undo(this DbContext db, object entity)
        {
            DALExtensionMethods.Undo(db, entity);
        }
    }
}
