/*
 * Handles parsed TRX entities for a FluentTc build, given the solution root.
 */
using System.Collections.Generic;
using FluentTc.Domain;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Runners.TestsPipeline
{
    public interface ITestsPipelineResultsHandler
    {
        void HandleResults(IList<ITrxEntity> trxEntities, string solutionRoot, IBuild build);
    }
}
