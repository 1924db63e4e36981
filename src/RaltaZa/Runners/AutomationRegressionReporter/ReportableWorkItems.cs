/*
 * Holds one work item's report row: its id, last editor, last outcome and test location. The
 * values are set once in the constructor and exposed read-only.
 */
namespace RaltaZa.Runners.AutomationRegressionReporter
{
    public class ReportableWorkItems : IReportableWorkItems
    {
        private readonly int m_WorkItemId;
        private readonly string m_LastChangedBy;
        private readonly string m_TestLocation;
        private readonly string m_LastOutcome;
        /// <summary>
        /// The constructor takes lastOutcome before testLocation, the reverse of the field order,
        /// so callers must pass them in this order.
        /// </summary>
        public ReportableWorkItems(int workItemId, string lastChangedBy, string lastOutcome, string testLocation)
        {
            m_WorkItemId = workItemId;
            m_LastChangedBy = lastChangedBy;
            m_LastOutcome = lastOutcome;
            m_TestLocation = testLocation;
        }

        public int WorkItemId
        {
            get { return m_WorkItemId; }
        }

        public string LastChangedBy
        {
            get { return m_LastChangedBy; }
        }
        public string LastOutcome
        {
            get { return m_LastOutcome; }
        }

        public string TestLocation
        {
            get { return m_TestLocation; }
        }
    }
}
