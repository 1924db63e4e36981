/*
 * GetTestsWithKnownErrors takes a list of TRX entities and returns a list of TRX entities.
 */
using System.Collections.Generic;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public interface ITestsFilter
    {
        IList<ITrxEntity> GetTestsWithKnownErrors(IList<ITrxEntity> trxEntities);
    }
}
