using System;
using System.Reflection;

namespace ValraLor.Infrastructure.Common.InspectorService.Inspector
{
    public static class MethodInfoExtensions
    {
        /// <summary>
        /// True when the method carries an attribute of type <typeparamref name="TAttribute"/> (or a derived one),
        /// declared on it or inherited from the method it overrides.
        /// </summary>
        public static bool HasAttribute<TAttribute>(this MethodInfo method) where TAttribute : Attribute
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            return Attribute.IsDefined(method, typeof(TAttribute), true);
        }
    }
}
