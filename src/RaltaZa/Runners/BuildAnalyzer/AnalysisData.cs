/*
 * Mutable property bag with no behavior of its own. It groups build, configuration and project
 * IDs, test and class names, investigator username, full name and email, an analysis reason, a
 * stability flag, a message and a branch version.
 */
using RaltaZa.Blocks.BuildAnalysis.Domain;

namespace RaltaZa.Runners.BuildAnalyzer
{
    public class AnalysisData
    {
        public long BuildId { get; set; }
        public string BuildConfigId { get; set; }
        public string TestName { get; set; }
        public string InvestigatorUsername { get; set; }
        public string Email { get; set; }
        public string ClassName { get; set; }
        public string InvestigatorFullName { get; set; }
        public BuildAnalysisResultReason Reason { get; set; }
        public bool IsStable { get; set; }
        public string ProjectId { get; set; }
        public string Message { get; set; }
        public string BranchVersion { get; set; }
    }
}
