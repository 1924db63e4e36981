/*
 * Builds the analysis mail subject from the result count and the build type id.
 */
using System.Collections.Generic;
using Humanizer;
using RaltaZa.Blocks.BuildAnalysis.Domain;

namespace RaltaZa.Runners.BuildAnalyzer
{
    public class BuildAnalysisEmailSubjectFormatter : IBuildAnalysisEmailSubjectFormatter
    {
        /// <summary>
        /// The flag only picks the noun: for example, 2 results for build X give "[CI Analysis] 2
        /// failing tests in build X" when stable and "2 unstable tests" otherwise.
        /// </summary>
        public string FormatSubject(IList<IBuildAnalysisResult> buildAnalysisResults, bool isStableResults, string buildTypeId)
        {
            return isStableResults ?
                string.Format("[CI Analysis] {0} in build {1}", "failing test".ToQuantity(buildAnalysisResults.Count), buildTypeId) :
                string.Format("[CI Analysis] {0} in build {1}", "unstable test".ToQuantity(buildAnalysisResults.Count), buildTypeId);
        }
    }
}
