/*
 * Sends one set of build analysis results to every injected processor in turn. The processor
 * sequence is copied to a list once, in the constructor. A processor that throws is logged as a
 * warning with its type name, and the remaining processors still run, so no processor failure
 * reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentTc.Domain;
using RaltaZa.Blocks.BuildAnalysis;
using RaltaZa.Blocks.BuildAnalysis.Domain;

namespace RaltaZa.Runners.BuildAnalyzer
{
	public class BuildAnalysisResultHandler : IBuildAnalysisResultHandler
	{
		private readonly IList<IBuildAnalysisProcessor> m_BuildAnalysisProcessors;
		private readonly IAnalyzerLogger m_Logger;

		public BuildAnalysisResultHandler( IEnumerable<IBuildAnalysisProcessor> buildAnalysisProcessors,
			IAnalyzerLogger logger)
		{
			m_BuildAnalysisProcessors = buildAnalysisProcessors.ToList();
			m_Logger = logger;
		}

		public void HandleAnalysisResults( IList<IBuildAnalysisResult> buildAnalysisResults, IBuild failingBuild,
			bool isStable, string binariesRoot, Version version, string branchVersion)
		{ 
			foreach (var buildAnalysisProcessor in m_BuildAnalysisProcessors)
			{
				try
				{
					buildAnalysisProcessor.ProcessBuildAnalysisResult(buildAnalysisResults, failingBuild, isStable, binariesRoot, version, branchVersion);
				}
				catch (Exception e)
				{
					m_Logger.Warn( "Failed to process BuildAnalysisReport with reporter {0} exception: {1}", buildAnalysisProcessor.GetType().Name, e);
				}
			}
		}
	}
}
