/*
 * Builds a BuildAnalysisResult from the current test entity: name, message, stack trace, class and
 * standard output. It adds the suspected change's version and comment, along with the reason and
 * the original and current entities.
 */
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers.MsTest.Domain;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public class BuildAnalysisResultFactory : IBuildAnalysisResultFactory
    {
        public IBuildAnalysisResult CreateBuildAnalysisResult(ITrxEntity currentTrxEntity, Change change, BuildAnalysisResultReason buildAnalysisResultReason, ITrxEntity originalTrxEntity)
        {
            var investigatorUsername = string.Empty;
            // An investigator is named only when the reason is not an unstable test and the change
            // has a user with a username. Otherwise the name stays empty, which leaves the result
            // unassigned.
            if (buildAnalysisResultReason != BuildAnalysisResultReason.UnstableTest &&
                change != null &&
                change.User != null &&
                change.User.Username != null)
            {
                investigatorUsername = change.User.Username;
            }

            return new BuildAnalysisResult(currentTrxEntity.TestName, currentTrxEntity.Message, currentTrxEntity.StackTrace,
                investigatorUsername,
                change == null ? "" : change.Version,
                change == null ? "" : change.Comment,
                buildAnalysisResultReason,
                currentTrxEntity.FullClassName,
                currentTrxEntity.StdOut, 
                originalTrxEntity,
                currentTrxEntity
                );
        }
    }
}
