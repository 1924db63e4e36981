// Stand-in for VsParser's VsCommonHelper: knows the Visual Studio project file extensions.
using System;
using System.IO;
using System.Linq;

namespace VsParser
{
    public static class VsCommonHelper
    {
        private const string NodeProjectFileType = ".njsproj";

        private static readonly string[] s_AllProjectFileTypes =
        {
            ".csproj", ".vbproj", ".fsproj", ".vcxproj", ".vcproj", ".sqlproj", ".wixproj", NodeProjectFileType
        };

        public static string[] AllProjectFileTypes
        {
            get { return (string[])s_AllProjectFileTypes.Clone(); }
        }

        public static void DoForAllProjectFileTypes(Action<string> action)
        {
            foreach (var projectFileType in s_AllProjectFileTypes)
            {
                action(projectFileType);
            }
        }

        public static bool IsProject(string path)
        {
            var extension = GetExtension(path);
            return s_AllProjectFileTypes.Any(type => type.Equals(extension, StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsNodeProject(string path)
        {
            return NodeProjectFileType.Equals(GetExtension(path), StringComparison.OrdinalIgnoreCase);
        }

        public static string GetReadableProjectFileName(string projectFilePath)
        {
            if (string.IsNullOrEmpty(projectFilePath))
            {
                return string.Empty;
            }

            return Path.GetFileNameWithoutExtension(PathNormalizer.ToOsSeparators(projectFilePath.Trim()));
        }

        private static string GetExtension(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            return Path.GetExtension(PathNormalizer.ToOsSeparators(path.Trim())) ?? string.Empty;
        }
    }
}
