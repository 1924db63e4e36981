// Stand-in for Microsoft.TeamFoundation.Common: no real counterpart; finds the folder that plays the TFS server (environment variable TFS_STANDIN_ROOT, else appSetting "TfsStandInRoot").
using System;
using System.Configuration;
using System.IO;

namespace Microsoft.TeamFoundation.Common
{
    internal static class TfsStandInRoot
    {
        internal const string AppSettingName = "TfsStandInRoot";
        internal const string EnvironmentVariableName = "TFS_STANDIN_ROOT";

        internal static string Path
        {
            get
            {
                var root = Environment.GetEnvironmentVariable(EnvironmentVariableName);
                if (string.IsNullOrWhiteSpace(root))
                {
                    root = ConfigurationManager.AppSettings[AppSettingName];
                }
                if (string.IsNullOrWhiteSpace(root))
                {
                    throw new InvalidOperationException(string.Format(
                        "TFS stand-in: no state folder; set the appSetting '{0}' or the environment variable {1}",
                        AppSettingName, EnvironmentVariableName));
                }
                root = System.IO.Path.GetFullPath(root);
                Directory.CreateDirectory(root);
                return root;
            }
        }

        internal static string Combine(params string[] parts)
        {
            var all = new string[parts.Length + 1];
            all[0] = Path;
            Array.Copy(parts, 0, all, 1, parts.Length);
            return System.IO.Path.Combine(all);
        }
    }
}
