// Stand-in for TFPT.EXE of the Team Foundation Server Power Tools: `annotate /noprompt <local file>` prints each line of the file
// after the changeset that last brought it ("<changeset> <line>", "Local <line>" for a line no changeset has), computed from the
// history of the file's server item in the TFS stand-in (TFS_STANDIN_ROOT) through its client assemblies, up to the last version
// that reads as the local file.
using System;
using System.IO;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Tfpt
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var file = args.Skip(1).FirstOrDefault(a => !a.StartsWith("/") || File.Exists(a));
            if (args.FirstOrDefault() != "annotate" || file == null)
            {
                Console.Error.WriteLine("Usage: TFPT annotate [/noprompt] <file>");
                return 1;
            }

            file = Path.GetFullPath(file);
            var server = new TfsTeamProjectCollection(new Uri("http://localhost/tfs")).GetService<VersionControlServer>();
            var serverItem = server.GetWorkspace(file).GetServerItemForLocalItem(file);
            var local = File.ReadAllLines(file);
            var lines = new string[0];
            var owners = new string[0];
            string[] localOwners = null;
            var temp = Path.GetTempFileName();
            foreach (var changeset in server.QueryHistory(serverItem, RecursionType.None).OrderBy(c => c.ChangesetId))
            {
                server.GetItem(serverItem, new ChangesetVersionSpec(changeset.ChangesetId)).DownloadFile(temp);
                var version = File.ReadAllLines(temp);
                owners = Annotate(lines, owners, version, changeset.ChangesetId.ToString());
                lines = version;
                // the workspace holds the last version that reads as the local file
                localOwners = version.SequenceEqual(local) ? owners : localOwners;
            }

            File.Delete(temp);
            owners = localOwners ?? Annotate(lines, owners, local, "Local");
            for (int i = 0; i < local.Length; i++)
            {
                Console.WriteLine("{0} {1}", owners[i], local[i]);
            }

            return 0;
        }

        // the lines of the new text kept from the old one (longest common subsequence) keep their owner, the others get the new owner
        private static string[] Annotate(string[] oldLines, string[] oldOwners, string[] newLines, string newOwner)
        {
            var common = new int[oldLines.Length + 1, newLines.Length + 1];
            for (int i = oldLines.Length - 1; i >= 0; i--)
            {
                for (int j = newLines.Length - 1; j >= 0; j--)
                {
                    common[i, j] = oldLines[i] == newLines[j] ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);
                }
            }

            var owners = Enumerable.Repeat(newOwner, newLines.Length).ToArray();
            for (int i = 0, j = 0; i < oldLines.Length && j < newLines.Length;)
            {
                if (oldLines[i] == newLines[j])
                {
                    owners[j++] = oldOwners[i++];
                }
                else if (common[i + 1, j] >= common[i, j + 1])
                {
                    i++;
                }
                else
                {
                    j++;
                }
            }

            return owners;
        }
    }
}
