/*
 * Builds an IBuildAnalysisResult from the current TRX entity, a TeamCitySharp Change, a reason,
 * and the original TRX entity.
 */
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers.MsTest.Domain;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public interface IBuildAnalysisResultFactory
    {
        IBuildAnalysisResult CreateBuildAnalysisResult(
            ITrxEntity currentTrxEntity,
            Change change,
            BuildAnalysisResultReason buildAnalysisResultReason,
            ITrxEntity originalTrxEntity);
    }
}
