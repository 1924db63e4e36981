/*
 * Picks out the test results whose message contains any of a fixed set of error phrases. The check
 * is a case-sensitive substring match, so one phrase covers every message that includes it.
 * Entities are returned in their input order.
 */
using System.Collections.Generic;
using System.Linq;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public class TestsFilter : ITestsFilter
    {
        public IList<ITrxEntity> GetTestsWithKnownErrors(IList<ITrxEntity> trxEntities)
        {
            return trxEntities
                .Where(t => m_KnownErrorMessages.Any(m => t.Message.Contains(m)))
                .ToList();
        }

        /// <summary>
        /// Adding a phrase here widens the filter to any message that contains it anywhere.
        /// </summary>
        private readonly IList<string> m_KnownErrorMessages = new List<string>
        {
            "Screen resolution is too small",
            "There was an error during TestCleanup",
            "Portal is not running",
            "SessionPerRequestProxy is not ready",
            "cannot get automation extension from timeout",
            "Timeout waiting for browser session to become ready",
            "RESTORE DATABASE is terminating abnormally",
            "ServerDatabaseDeployer.AttachDb"
        };
    }
}
