/*
 * Creates a bug from analysis results for a failing build and returns a string; calls pass through
 * the Autofac interceptor named LoggingInterceptor when the container enables interface
 * interception.
 */
using System;
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using FluentTc.Domain;
using RaltaZa.Blocks.BuildAnalysis.Domain;

namespace RaltaZa.Runners.BuildAnalyzer
{
    [Intercept("LoggingInterceptor")]
    public interface IBuildAnalyzerBugCreator
    {
        string CreateBug(string username, IList<IBuildAnalysisResult> analysisResults, IBuild failingBuild,
            string binariesRoot, string subject, Version version);
    }
}
