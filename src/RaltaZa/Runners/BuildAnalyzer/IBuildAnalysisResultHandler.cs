/*
 * Takes the same inputs as IBuildAnalysisProcessor: results, failing build, stability flag,
 * binaries root, System.Version and branch version string.
 */
using System;
using System.Collections.Generic;
using FluentTc.Domain;
using RaltaZa.Blocks.BuildAnalysis.Domain;

namespace RaltaZa.Runners.BuildAnalyzer
{
    public interface IBuildAnalysisResultHandler
    {
        void HandleAnalysisResults(IList<IBuildAnalysisResult> buildAnalysisResults, IBuild failingBuild,
            bool isStable, string binariesRoot, Version version, string branchVersion);
    }
}
