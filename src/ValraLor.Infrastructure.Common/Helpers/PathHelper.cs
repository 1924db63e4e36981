using System;
using System.IO;
using System.Reflection;

namespace ValraLor.Infrastructure.Common.Helpers
{
    public static class PathHelper
    {
        /// <summary>
        /// The base directory of the running application (where its exe and config live).
        /// </summary>
        public static string GetApplicationDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// The directory of the entry assembly (of this library when there is none).
        /// </summary>
        public static string GetExecutingDirectory()
        {
            var assembly = Assembly.GetEntryAssembly() ?? typeof(PathHelper).Assembly;
            return Path.GetDirectoryName(assembly.Location);
        }

        /// <summary>
        /// A path in the temp folder with a random name; the file is not created.
        /// </summary>
        public static string GetRandomFilePath()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        public static bool HasFileAttribute(string path, FileAttributes attribute)
        {
            return (File.GetAttributes(path) & attribute) == attribute;
        }
    }
}
