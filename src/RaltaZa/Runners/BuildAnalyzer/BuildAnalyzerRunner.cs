/*
 * Runs the build analyzer block for the failing build named in the arguments, inside a
 * test-database cleanup scope. The scope is disposed whether the analysis returns or throws.
 */
using RaltaZa.Blocks.Agent;
using RaltaZa.Blocks.BuildAnalysis;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Logging;

namespace RaltaZa.Runners.BuildAnalyzer
{
	public class BuildAnalyzerRunner : IRunner
	{
		private readonly IBuildAnalyzerArgs m_BuildAnalyzerArgs;
		private readonly IBuildAnalyzerBlock m_BuildAnalyzerBlock;
		private readonly ICleanTestsDbsBlock m_CleanTestsDbsBlock;
		private readonly ITeamCityInteractLogger m_TeamCityInteractLogger;
		private readonly IAnalyzerLogger m_Logger;

		public BuildAnalyzerRunner(IBuildAnalyzerArgs buildAnalyzerArgs, IBuildAnalyzerBlock buildAnalyzerBlock,
			ICleanTestsDbsBlock cleanTestsDbsBlock, ITeamCityInteractLogger teamCityInteractLogger, IAnalyzerLogger logger)
		{
			m_BuildAnalyzerArgs = buildAnalyzerArgs;
			m_BuildAnalyzerBlock = buildAnalyzerBlock;
			m_CleanTestsDbsBlock = cleanTestsDbsBlock;
			m_TeamCityInteractLogger = teamCityInteractLogger;
			m_Logger = logger;
		}

		public void Execute()
		{
			using (m_CleanTestsDbsBlock.CreateCleanupScope(true))
			{
				try
				{
					m_BuildAnalyzerBlock.Analyze(m_BuildAnalyzerArgs.FailingBuildId, m_BuildAnalyzerArgs.IsStable, m_BuildAnalyzerArgs.BinariesRoot, m_BuildAnalyzerArgs.SolutionRoot);
				}
				catch (TeamCityBuildArtifactsFileNotFound exception)
				{
					// A missing artifacts file is reported as the TeamCity build status text
					// instead of failing the run. Any other exception propagates after the scope
					// is disposed, and Finished is not logged.
					m_TeamCityInteractLogger.ChangeBuildStatus(text: exception.Message);
				}
				m_Logger.Info("Finished");
			}
		}

		public string Name => GetType().Name;
	}
}
