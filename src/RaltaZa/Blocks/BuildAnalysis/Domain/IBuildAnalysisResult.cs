/*
 * Read-only outcome for one analysed test: names, investigator, changeset, comment, reason, an
 * assignment flag, and the original and current TRX entities.
 */
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Blocks.BuildAnalysis.Domain
{
    public interface IBuildAnalysisResult
    {
        string TestName { get; }
        string InvestigatorUsername { get; }
        string Changeset { get; }
        string Comment { get; }
        BuildAnalysisResultReason Reason { get; }
        string ClassName { get; }
        bool IsAssigned { get; }
        ITrxEntity Original { get; }
        ITrxEntity Current { get; }
    }
}
