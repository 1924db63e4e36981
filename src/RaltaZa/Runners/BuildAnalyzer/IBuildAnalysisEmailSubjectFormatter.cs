/*
 * Builds an email subject from analysis results, a stability flag and a build type id.
 */
using System.Collections.Generic;
using RaltaZa.Blocks.BuildAnalysis.Domain;

namespace RaltaZa.Runners.BuildAnalyzer
{
    public interface IBuildAnalysisEmailSubjectFormatter
    {
        string FormatSubject(IList<IBuildAnalysisResult> buildAnalysisResults, bool isStableResults, string buildTypeId);
    }
}
