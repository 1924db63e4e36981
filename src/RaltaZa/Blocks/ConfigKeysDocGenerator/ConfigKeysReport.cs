/*
 * Collects setting descriptions grouped by repository name and writes them out as a CSV file. Add
 * may be called any number of times. Generate then writes a header row and each repository's
 * settings in the order they were added. It can leave out settings whose visibility is the enum's
 * default value.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace RaltaZa.Blocks.ConfigKeysDocGenerator
{
    class ConfigKeysReport
    {
        private readonly Dictionary<string, List<AppSettingDescription>> m_Repositories = new Dictionary<string, List<AppSettingDescription>>();

        public void Add(AppSettingDescription[] settings)
        {
            foreach (var appSetting in settings)
            {
                // RepositoryName is the dictionary key, so a null name throws here.
                if (!m_Repositories.ContainsKey(appSetting.RepositoryName))
                    m_Repositories[appSetting.RepositoryName] = new List<AppSettingDescription>();

                m_Repositories[appSetting.RepositoryName].Add(appSetting);
            }
        }

        public void Generate(string reportPath, bool includeHiddenKeys)
        {
            StringBuilder sb = new StringBuilder();

            string line = CreateCsvLine("Repository", "Key", "Visibility", "Default Value", "Description");
            sb.AppendLine(line);

            foreach (var pair in m_Repositories)
            {
                string repositoryName = pair.Key;
                foreach (var appSetting in pair.Value)
                {
                    // The default (zero) visibility value is the only one left out, and only when
                    // includeHiddenKeys is false.
                    if (appSetting.Visibility != default(ValraLor.Infrastructure.Common.AppSettingVisibility) || includeHiddenKeys)
                    {
                        line = CreateCsvLine(repositoryName, appSetting.Key, appSetting.Visibility.ToString(), appSetting.DefaultValue, appSetting.Description);
                        sb.AppendLine(line);
                    }
                }
            }

            // Replaces any existing file at reportPath.
            File.WriteAllText(reportPath, sb.ToString());
        }

        private static string CreateCsvLine(params string[] cells)
        {
            // Every cell is quoted, inner quotes are doubled and null becomes empty. For example,
            // He said "hi" becomes "He said ""hi""", so commas and quotes inside a value do not
            // break the columns.
            return string.Join(",", cells.Select(x => "\"" + (x ?? string.Empty).Replace("\"", "\"\"") + "\""));
        }
    }
}
