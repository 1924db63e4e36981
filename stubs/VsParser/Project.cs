// Stand-in for VsParser's Project: reads the assembly name and the references of an MSBuild project file.
using System.Linq;
using System.Xml.Linq;

namespace VsParser.Project
{
    public class Project
    {
        private readonly string m_Path;
        private readonly string m_AssemblyName;
        private readonly Reference[] m_References;

        public Project(string path)
        {
            m_Path = System.IO.Path.GetFullPath(PathNormalizer.ToOsSeparators(path));
            var document = XDocument.Load(m_Path);

            m_AssemblyName = ReadAssemblyName(document, m_Path);
            m_References = document.Descendants()
                .Where(element => element.Name.LocalName == "ProjectReference" || element.Name.LocalName == "Reference")
                .Select(element => (string)element.Attribute("Include"))
                .Where(include => !string.IsNullOrWhiteSpace(include))
                .Select(include => new Reference(PathNormalizer.ToOsSeparators(include.Trim())))
                .ToArray();
        }

        public string Path
        {
            get { return m_Path; }
        }

        public string AssemblyName
        {
            get { return m_AssemblyName; }
        }

        public Reference[] References
        {
            get { return m_References; }
        }

        private static string ReadAssemblyName(XDocument document, string projectPath)
        {
            var assemblyName = document.Descendants()
                .Where(element => element.Name.LocalName == "AssemblyName" && element.Parent != null && element.Parent.Name.LocalName == "PropertyGroup")
                .Select(element => element.Value.Trim())
                .FirstOrDefault(value => value.Length > 0 && !value.Contains("$("));

            return assemblyName ?? System.IO.Path.GetFileNameWithoutExtension(projectPath);
        }
    }
}
