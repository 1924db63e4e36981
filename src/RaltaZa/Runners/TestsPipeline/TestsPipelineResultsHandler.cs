using System.Collections.Generic;
using System.Linq;
using FluentTc.Domain;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Logging;

namespace RaltaZa.Runners.TestsPipeline
{
    /// <summary>
    /// Reports the tests of a Reservoir run that did not pass, with the build they ran for.
    /// </summary>
    public class TestsPipelineResultsHandler : ITestsPipelineResultsHandler
    {
        private readonly IRaltaZaLogger m_Logger;

        public TestsPipelineResultsHandler(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void HandleResults(IList<ITrxEntity> trxEntities, string solutionRoot, IBuild build)
        {
            var failed = trxEntities.Where(t => t.IsFailed()).ToList();
            m_Logger.Info("Build {0}: {1} tests ran, {2} did not pass", build.Id, trxEntities.Count, failed.Count);
            foreach (var test in failed)
                m_Logger.Warn("{0}.{1}: {2} {3}", test.FullClassName, test.TestName, test.TestOutcome, test.Message);
        }
    }
}
