/*
 * Runs the statistics steps in a fixed order from the parsed arguments. First it loads test info
 * from the assemblies, then MTM results for the plan named after the branch derived from TfsRoot,
 * and then, only when SendEmail is set, the report mail for the version. Each step is a separate
 * call on the generator block.
 */
namespace RaltaZa.Runners.TestStatistics
{
    using Blocks.Tests.Mtm;
    using Blocks.TestStatistics;

    public class TestStatisticsRunner : IRunner
    {
        private readonly ITestStatisticsArgs m_TestStatisticsArgs;
        private readonly ITestStatisticsGeneratorBlock m_TestStatisticsGeneratorBlock;

        public TestStatisticsRunner(ITestStatisticsArgs testStatisticsArgs,ITestStatisticsGeneratorBlock testStatisticsGeneratorBlock)
        {
            m_TestStatisticsArgs = testStatisticsArgs;
            m_TestStatisticsGeneratorBlock = testStatisticsGeneratorBlock;
        }

        public void Execute()
        {
            m_TestStatisticsGeneratorBlock.GenerateTestInfo(m_TestStatisticsArgs.Assemblies, m_TestStatisticsArgs.Version);

            var mtmName = BranchHelper.GetBranchName(m_TestStatisticsArgs.TfsRoot);
            m_TestStatisticsGeneratorBlock.GenerateMtmTestsResult(mtmName, m_TestStatisticsArgs.Version);


            if (m_TestStatisticsArgs.SendEmail)
            {
                var subject = string.Format("Tests Statistics Daily Report For Version: {0}", m_TestStatisticsArgs.Version);
                // With no recipients a fixed default address is used; several recipients are
                // joined with semicolons, so a and b become a;b.
                var sendTo = m_TestStatisticsArgs.Recipients.Length < 1 ? "statistics@reports.example" : string.Join(";", m_TestStatisticsArgs.Recipients);
                m_TestStatisticsGeneratorBlock.GenerateMtmStatisticsMail(subject, sendTo, m_TestStatisticsArgs.Version);
            }
        }

        public string Name
        {
            // Reports the runtime type name, so a subclass reports its own name.
            get { return GetType().Name; }
        }
    }
}
