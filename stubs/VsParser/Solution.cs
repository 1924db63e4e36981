// Stand-in for VsParser's Solution: reads the project entries of a Visual Studio .sln file.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace VsParser.Solution
{
    public class Solution
    {
        private static readonly Regex s_ProjectLine = new Regex(
            "^\\s*Project\\(\"(?<type>[^\"]*)\"\\)\\s*=\\s*\"(?<name>[^\"]*)\"\\s*,\\s*\"(?<path>[^\"]*)\"\\s*,\\s*\"(?<guid>[^\"]*)\"",
            RegexOptions.Compiled);

        private readonly SolutionProject[] m_Projects;

        public Solution(string path)
        {
            var fullPath = Path.GetFullPath(PathNormalizer.ToOsSeparators(path));
            var solutionDirectory = Path.GetDirectoryName(fullPath) ?? string.Empty;
            var projects = new List<SolutionProject>();

            foreach (var line in File.ReadAllLines(fullPath))
            {
                var match = s_ProjectLine.Match(line);
                if (!match.Success)
                {
                    continue;
                }

                var relativePath = PathNormalizer.ToOsSeparators(match.Groups["path"].Value);
                projects.Add(new SolutionProject(ToFullPath(solutionDirectory, relativePath)));
            }

            m_Projects = projects.ToArray();
        }

        public SolutionProject[] Projects
        {
            get { return m_Projects; }
        }

        private static string ToFullPath(string solutionDirectory, string relativePath)
        {
            if (relativePath.Contains("://"))
            {
                // Web site entries name a URL, not a file.
                return relativePath;
            }

            return Path.GetFullPath(Path.Combine(solutionDirectory, relativePath));
        }
    }
}
