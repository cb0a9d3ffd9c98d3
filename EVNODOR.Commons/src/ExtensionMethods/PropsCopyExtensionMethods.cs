using System;
using System.Linq;
using System.Reflection;

namespace EVNODOR.Commons.ExtensionMethods
{
    public static class PropsCopyExtensionMethods
    {
        /// <summary>
        /// Copies all the PUBLIC PROPERTIES from the source to the target.
        /// </summary>
        /// <param name="target">Structure that is going to receive all the property values.</param>
        /// <param name="source">Structure that shall all be copied into the TARGET (destination) parameter.</param>
        public static object CopyFrom(this object target, object source)
        {
            // Throws if source or target is null.
            Type copySource = source.GetType();
            Type copyTarget = target.GetType();

            foreach (PropertyInfo p in copySource.GetProperties())
            {
                PropertyInfo myPi = copyTarget.GetProperty(p.Name);
                // Properties with a virtual getter are skipped. A matching name with an
                // incompatible type or no setter makes SetValue throw.
                if (!p.GetGetMethod().IsVirtual && myPi != null)
                    myPi.SetValue(target, p.GetValue(source, null), null);
            }


            return target;
        }

    }
}
