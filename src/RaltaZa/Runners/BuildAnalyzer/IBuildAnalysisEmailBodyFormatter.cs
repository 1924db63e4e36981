/*
 * Builds an email body string from a changeset, analysis results, the failing FluentTc build, an
 * investigator name and the analysis build URL.
 */
using System.Collections.Generic;
using FluentTc.Domain;
using RaltaZa.Blocks.BuildAnalysis.Domain;

namespace RaltaZa.Runners.BuildAnalyzer
{
    public interface IBuildAnalysisEmailBodyFormatter
    {
        /// <summary>
        /// tfsLink defaults to null when called through this interface.
        /// </summary>
        string FormatBody(string changeset, IList<IBuildAnalysisResult> buildAnalysisResults, IBuild failingBuild,
            string investigatorFullName, string analysisBuildUrl, string tfsLink = null);
    }
}
