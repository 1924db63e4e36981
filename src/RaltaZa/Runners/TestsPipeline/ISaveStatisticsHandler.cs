/*
 * Saves statistics from a list of parsed TRX entities.
 */
using System.Collections.Generic;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Runners.TestsPipeline
{
    public interface ISaveStatisticsHandler
    {
        void SaveStatistics(IList<ITrxEntity> trxEntities);
    }
}
