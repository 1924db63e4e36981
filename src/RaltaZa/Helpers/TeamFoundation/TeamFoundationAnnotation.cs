/*
 * Finds the changesets responsible for the lines of a file that contain a given text. It locates
 * the power-tools executable, runs its annotate command on the file, and waits for it to finish.
 * It then parses each output line into a changeset number and code, and fetches the changeset for
 * every line whose code contains the text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using ValraLor.Infrastructure.Common.Threading;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationAnnotation : ITeamFoundationAnnotation
    {
        private readonly ITeamFoundationPowerToolsVerifier m_TeamFoundationPowerToolsVerifier;
        /// <summary>
        /// Multiline makes ^ match at each line start, and . stops at the line end. A line "1234
        /// var x = 1;" gives changeset "1234" and code "   var x = 1;". Lines not starting with
        /// digits are skipped.
        /// </summary>
        private readonly Regex m_Regex = new Regex(@"^(?<changeset>\d+)(?<code>.*)", RegexOptions.Multiline | RegexOptions.Compiled);

        public TeamFoundationAnnotation(ITeamFoundationPowerToolsVerifier teamFoundationPowerToolsVerifier)
        {
            m_TeamFoundationPowerToolsVerifier = teamFoundationPowerToolsVerifier;
        }

        public IList<Changeset> GetAnnotationChangesets(string filepath, string codeText)
        {
            var tfptLocation = m_TeamFoundationPowerToolsVerifier.Verify();
            var thread = new RunProcessThread(tfptLocation, true);
            thread.StartInfo.Arguments = string.Format("annotate /noprompt \"{0}\"", filepath);
            thread.Start();
            // Join blocks until the process ends, so ProcessOutput is complete before parsing.
            thread.Join();
			var versionControlServer = CreateVersionControlServer();
			// Select is lazy: the server calls run only at ToList. One GetChangeset call is made
			// per matching line, without deduplication.
			var results = m_Regex.Matches(thread.ProcessOutput).Cast<Match>().Where(m => m.Groups["code"].Value.Contains(codeText))
					.Select(v => versionControlServer.GetChangeset(int.Parse(v.Groups["changeset"].Value), false, false));
            return results.ToList();
        }

    	private static VersionControlServer CreateVersionControlServer()
    	{
    		var tfs = new TfsTeamProjectCollection(new System.Uri("http://tfs.example:8080/tfs"));
    		return tfs.GetService<VersionControlServer>();
    	}
    }
}
