/*
 * Init supplies test information and a version; GenerateMailReport takes no arguments and returns
 * a string.
 */
using System.Collections.Generic;

namespace RaltaZa.Blocks.TestStatistics
{
    public interface IReportableTestCasesStatistics
    {
        string GenerateMailReport();
        void Init(List<TestInformation> testInformations, string version);
    }
}
