/*
 * Runs a database history comparison only when HistoryFolder is given. The runner is marked for
 * the "LoggingInterceptor" through Autofac's DynamicProxy integration.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.DatabaseCompare;

namespace RaltaZa.Runners.DatabaseComparer
{
    [Intercept("LoggingInterceptor")]
    public class DatabaseComparerRunner : IRunner
    {
        private readonly IDatabaseComparerArgs m_Args;
        private readonly IDatabaseHistoryComparerBlock m_DatabaseHistoryComparerBlock;

        public DatabaseComparerRunner(IDatabaseComparerArgs args, IDatabaseHistoryComparerBlock databaseHistoryComparerBlock)
        {
            m_Args = args;
            m_DatabaseHistoryComparerBlock = databaseHistoryComparerBlock;
        }

        public void Execute()
        {
            // A null or empty HistoryFolder makes Execute return without doing anything or raising
            // an error, even if ChangesFolder is set.
            if(!string.IsNullOrEmpty(m_Args.HistoryFolder))
            {
                // Once a history folder is given, ChangesFolder becomes mandatory. A lone
                // HistoryFolder therefore fails with RaltaZaFailedException before any comparison
                // starts.
                if (string.IsNullOrEmpty(m_Args.ChangesFolder))
                    throw new RaltaZaFailedException("ChangesFolder argument is missing.");
                m_DatabaseHistoryComparerBlock.Compare(m_Args.HistoryFolder, m_Args.ChangesFolder, m_Args.SendEmail);
            } 
        }
        public string Name { get { return GetType().Name; } }
    }
}
