/*
 * Runner that gathers every bug work item from Team Foundation, turns them into reportable bugs
 * and hands those on for processing. Data passes in one line from the retriever to the generator
 * to the processor. Each step takes the previous step's result plus values from the arguments, so
 * the three calls must keep this order.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers.TeamFoundation;

namespace RaltaZa.Runners.AllBugs
{
    [Intercept("LoggingInterceptor")]
    public class AllBugsRunner : IRunner
    {
        private readonly IAllBugsArgs m_Args;
        private readonly ITeamFoundationWorkItemsRetriever m_WorkItemsRetriever;
        private readonly IReportableBugsGenerator m_ReportableBugsGenerator;
        private readonly IReportableBugsProcessor m_ReportableBugsProcessor;

        public AllBugsRunner(IAllBugsArgs args, ITeamFoundationWorkItemsRetriever workItemsRetriever,
            IReportableBugsGenerator reportableBugsGenerator, IReportableBugsProcessor reportableBugsProcessor)
        {
            m_Args = args;
            m_WorkItemsRetriever = workItemsRetriever;
            m_ReportableBugsGenerator = reportableBugsGenerator;
            m_ReportableBugsProcessor = reportableBugsProcessor;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            var allBugs = m_WorkItemsRetriever.GetAllBugs();
            // The admin emails and the SendMail flag go to the generator, so it is the generator
            // that decides what gets mailed.
            var reportableBugs = m_ReportableBugsGenerator.GenerateReportableBugses(allBugs, m_Args.AdminEmails, m_Args.SendMail);
            // The processor gets the solution root along with the reportable bugs.
            m_ReportableBugsProcessor.ProcessReportableBugs(reportableBugs, m_Args.SolutionRoot);
        }

        #endregion

        #region Implementation of IChainableRunnerElement

        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
