/*
 * Runs the tf command-line tool, found through the location detector, with the given arguments and
 * directory. Run's defaults apply: no retries, output logged, and an exception on a nonzero exit
 * code.
 */
using ValraLor.Infrastructure.Common.Exceptions;

namespace RaltaZa.Helpers.TeamFoundation
{
	public class TeamFoundationExternalRunner : ITeamFoundationExternalRunner
	{
		private readonly IProcessRunnerHelper m_ProcessRunnerHelper;
		private readonly ITfsLocationDetector m_TfsLocationDetector;

		public TeamFoundationExternalRunner(IProcessRunnerHelper processRunnerHelper,
			ITfsLocationDetector tfsLocationDetector)
		{
			m_ProcessRunnerHelper = processRunnerHelper;
			m_TfsLocationDetector = tfsLocationDetector;
		}

		public void RunTfProcessAndThrowIfFailed(string arguments, string workingDirectory)
		{
			m_ProcessRunnerHelper.Run(m_TfsLocationDetector.FindTfLocation(),
				arguments,
				workingDirectory);
		}
	}
}
