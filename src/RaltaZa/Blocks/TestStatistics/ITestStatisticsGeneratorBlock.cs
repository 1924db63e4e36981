/*
 * Four generators: statistics over build and project config ids for a number of days and a
 * RunCondition, test info from assemblies, MTM results for a test plan, and an MTM statistics
 * mail.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.TFS;

namespace RaltaZa.Blocks.TestStatistics
{
    public interface ITestStatisticsGeneratorBlock
    {
        void GenerateTestStatisticses(string[] buildConfigIds, string[] projectConfigIds, int days, RunCondition runCondition);
        void GenerateTestInfo(string[] assemblies, string version);
        void GenerateMtmTestsResult(string testPlanName, string version);
        void GenerateMtmStatisticsMail(string subject, string sendTo, string version);
    }
}
