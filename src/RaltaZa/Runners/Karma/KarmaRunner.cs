/*
 * Runner that starts Karma once on a configuration file and fails the run when Karma exits with a
 * non-zero code.
 */
using System.IO;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers;

namespace RaltaZa.Runners.Karma
{
    [Intercept("LoggingInterceptor")]
    public class KarmaRunner : IRunner
    {
        private const string KarmaExecutable = "karma";

        private readonly IKarmaArgs m_Args;
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public KarmaRunner(IKarmaArgs args, IProcessRunnerHelper processRunnerHelper)
        {
            m_Args = args;
            m_ProcessRunnerHelper = processRunnerHelper;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            var configurationFile = Path.Combine(m_Args.SolutionRoot, m_Args.ConfiguraionFile);
            // The path is quoted so spaces survive, and --single-run makes Karma exit after one
            // pass. Example: start "C:\src\tests\karma.conf.js" --single-run.
            var arguments = string.Format("start \"{0}\" --single-run", configurationFile);

            // Karma runs with the solution root as its working directory.
            var result = m_ProcessRunnerHelper.Run(KarmaExecutable, arguments, m_Args.SolutionRoot, 0, false, true);
            // A non-zero exit code is turned into RaltaZaFailedException, naming the configuration
            // file and the code.
            if (result.ExitCode != 0)
                throw new RaltaZaFailedException(string.Format("Karma failed on {0} with exit code {1}", configurationFile, result.ExitCode));
        }

        #endregion

        #region Implementation of IChainableRunnerElement

        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
