/*
 * Lets any object call NameOf(p => p.X) to get "X"; the receiver only fixes T.
 */
using System;
using System.Linq.Expressions;

namespace EVNODOR.WPFUtils.ExtensionMethods
{
    public static class NameOfExtensionMethods
    {
        public static string NameOf<T>(this T obj, Expression<Func<T, object>> property)
        {
            return Utilities.GetPropertyName(property);
        }
    }
}
