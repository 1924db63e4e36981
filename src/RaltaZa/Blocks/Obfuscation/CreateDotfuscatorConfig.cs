using System.IO;
using System.Linq;
using System.Xml.Linq;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Obfuscation
{
    /// <summary>
    /// Reads the Dotfuscator project: every input assembly must be in the binaries folder; returns where Dotfuscator writes
    /// each obfuscated assembly (the project's output folder; ${Name} stands for the property given to Dotfuscator).
    /// </summary>
    public class CreateDotfuscatorConfig : ICreateDotfuscatorConfig
    {
        public string[] Execute(string dotFuscatorConfigFile, string allBinariesFolder)
        {
            if (!File.Exists(dotFuscatorConfigFile))
                throw new RaltaZaFailedException("Dotfuscator project not found: " + dotFuscatorConfigFile);
            var project = XDocument.Load(dotFuscatorConfigFile);
            var outputFolder = Expand(project.Descendants("output").Elements("file").Single().Attribute("dir").Value, allBinariesFolder);
            var assemblies = project.Descendants("inputassembly").Elements("file").Select(f => (string)f.Attribute("name")).ToArray();
            var missing = assemblies.Where(a => !File.Exists(Path.Combine(allBinariesFolder, a))).ToArray();
            if (missing.Any())
                throw new RaltaZaFailedException("Assemblies to obfuscate not found: " + string.Join(", ", missing));
            return assemblies.Select(a => Path.Combine(outputFolder, a)).ToArray();
        }

        private static string Expand(string path, string binariesRoot)
        {
            return path.Replace("${BinariesRoot}", binariesRoot).Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
