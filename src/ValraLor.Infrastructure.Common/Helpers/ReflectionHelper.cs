/*
 * Reads a property of any object through reflection, looking up instance properties whether public
 * or not, and throws on a null object or a name that matches no property.
 */
using System;
using System.Reflection;

namespace ValraLor.Infrastructure.Common.Helpers
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// The value of the named property (public or not, instance) of the object.
        /// </summary>
        public static object GetPropertyValue(object instance, string propertyName)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // Static properties are not found, since only Instance is asked for, and the name must
            // match case exactly.
            var property = instance.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property == null)
            {
                throw new MissingMemberException(instance.GetType().FullName, propertyName);
            }

            return property.GetValue(instance, null);
        }
    }
}
