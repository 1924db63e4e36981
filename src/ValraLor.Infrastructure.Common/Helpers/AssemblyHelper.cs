using System;
using System.IO;
using System.Reflection;

namespace ValraLor.Infrastructure.Common.Helpers
{
    public static class AssemblyHelper
    {
        /// <summary>
        /// The text of the embedded resource with the given manifest name, or null when the assembly has no such resource.
        /// </summary>
        public static string GetStringFromResource(string resourceName, Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }

                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
