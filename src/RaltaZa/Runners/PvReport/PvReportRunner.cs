/*
 * Copies work items from a stored query into a database table. The runner finds the named stored
 * query in a fixed server collection and project. It then runs that query's text with the project
 * supplied as context, and passes each resulting work item to the database manager along with the
 * table name.
 */
using Autofac.Extras.DynamicProxy2;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using RaltaZa.Blocks.TFS;

namespace RaltaZa.Runners.PvReport
{
    [Intercept("LoggingInterceptor")]
    public class PvReportRunner : IRunner
    {
        #region variables

        private readonly IPvReportArgs m_PvReportArgs;
        private readonly IQueryWorkItemBlock m_QueryworkItem;
        private readonly IWorkItemResultDbManager m_WorkItemResultDbManager;
        private readonly ITfsStoredQueryRetriver m_TfsStoredQueryRetriver;

        #endregion

        #region constructor

        public PvReportRunner(IQueryWorkItemBlock queryworkItem,IWorkItemResultDbManager workItemResultDbManager,ITfsStoredQueryRetriver tfsStoredQueryRetriver, IPvReportArgs pvReportArgs)
        {
            m_PvReportArgs = pvReportArgs;
            m_QueryworkItem = queryworkItem;
            m_WorkItemResultDbManager = workItemResultDbManager;
            m_TfsStoredQueryRetriver = tfsStoredQueryRetriver;
        }
        #endregion

        #region methods

        public void Execute()
        {
            WorkItemDataRetriver(m_PvReportArgs.TfsQuery, m_PvReportArgs.DbTable);
        }

        private void WorkItemDataRetriver(string queryName , string dbTableName)
        {
            // The collection and project are fixed here, and only the query name comes from the
            // arguments.
            var queryDefinition = m_TfsStoredQueryRetriver.FindQueryItem("http://tfs.example:8080/tfs/Main-Collection","MainProject",queryName);
            var queryParameters = new System.Collections.Generic.Dictionary<string, string>();
            // The "project" entry is passed as query context with the query text, and it matches
            // the project searched above.
            queryParameters.Add("project", "MainProject");
            var workItems = m_QueryworkItem.QueryForWorkItems(queryDefinition.QueryText, context: queryParameters);
            foreach (var workItem in workItems)
            {
                // Each work item is inserted once, and an empty result inserts nothing.
                m_WorkItemResultDbManager.InsertData(workItem,dbTableName);
            }
        }
        #endregion

        #region properties

        public string Name
        {
            get { return GetType().Name; }
        }
        #endregion
    }
}
