/*
 * Builds the plain-text mail body sent to the person investigating a failing build. The body holds
 * a greeting, the suspected changeset with the number of failing tests, the build and agent, a
 * list of requested actions, one line per failing test, and the analysis report URL. Humanizer's
 * ToQuantity pluralises the count, so 1 gives "1 test" and 3 gives "3 tests". The body does not
 * end with a line break.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FluentTc.Domain;
using Humanizer;
using RaltaZa.Blocks.BuildAnalysis.Domain;

namespace RaltaZa.Runners.BuildAnalyzer
{
    public class BuildAnalysisEmailBodyFormatter : IBuildAnalysisEmailBodyFormatter
    {
        public string FormatBody(string changeset, IList<IBuildAnalysisResult> buildAnalysisResults, IBuild failingBuild,
            string investigatorFullName, string analyzerBuildUrl, string tfsLink = null)
        {
            // The count comes from buildAnalysisResults.Count, so an empty list gives "0 tests"
            // and no test lines further down.
            var stb = new StringBuilder()
                .AppendFormat("Hello {0}", investigatorFullName)
                .AppendLine()
                .AppendLine()
                .AppendFormat("Your change {0} probably caused to the below {1} to fail.", changeset, "test".ToQuantity(buildAnalysisResults.Count))
                .AppendLine()
                .AppendFormat("Build {0} #{1} failed on agent {2}", failingBuild.BuildConfiguration.Id, failingBuild.Number, GetAgentName(failingBuild))
                .AppendLine()
                .AppendLine()
                .Append("What are we asking you to do?")
                .AppendLine()
                .AppendFormat("- Please take responsibility on the build: {0}", failingBuild.WebUrl)
                .AppendLine()
                .Append("- Review the failing tests and fix them")
                .AppendLine();
            // The resolve-the-bug action appears only when a non-empty link is given; null, the
            // default, omits it.
            if (!string.IsNullOrEmpty(tfsLink))
            {
                stb.AppendFormat("- Resolve the bug: {0}", tfsLink)
                .AppendLine();
            }

            stb.Append("- If the failures are not relevant to your change please inform us at build-infra@company.example")
                .AppendLine()
                .AppendLine()
                .Append("Failed tests summary:")
                .AppendLine();

            foreach (var buildAnalysisResult in buildAnalysisResults)
            {
                // Each result becomes one line, "Test: <ClassName>.<TestName>", in list order.
                stb.AppendFormat("Test: {0}.{1}", buildAnalysisResult.ClassName, buildAnalysisResult.TestName)
                    .AppendLine();
            }
            stb.AppendLine()
                .Append("Analysis report: ")
                .Append(analyzerBuildUrl);

            return stb.ToString();
        }

        /// <summary>
        /// A build with no agent yields an empty name, so the line ends in "failed on agent " with
        /// nothing after it.
        /// </summary>
        private static string GetAgentName(IBuild failingBuild)
        {
            return null != failingBuild.Agent ? failingBuild.Agent.Name : string.Empty;
        }
    }
}
