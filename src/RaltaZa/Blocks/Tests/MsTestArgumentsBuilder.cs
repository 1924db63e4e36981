using System.Text;

namespace RaltaZa.Blocks.Tests
{
    /// <summary>
    /// MSTest.exe arguments: the test container, the results file, one /test per test method, the category filter and the test settings.
    /// </summary>
    public class MsTestArgumentsBuilder : IMsTestArgumentsBuilder
    {
        public string BuildMsTestArguments(string testAssemblyPath, string resultsFilePath,
            bool useMemoryProfiler, string[] testMethods, string testCategory, string testSettings)
        {
            var arguments = new StringBuilder();
            arguments.AppendFormat("/testcontainer:\"{0}\" /resultsfile:\"{1}\"", testAssemblyPath, resultsFilePath);
            foreach (var testMethod in testMethods ?? new string[0])
                arguments.AppendFormat(" /test:\"{0}\"", testMethod);
            if (!string.IsNullOrEmpty(testCategory))
                arguments.AppendFormat(" /category:\"{0}\"", testCategory);
            if (!string.IsNullOrEmpty(testSettings))
                arguments.AppendFormat(" /testsettings:\"{0}\"", testSettings);
            return arguments.ToString();
        }
    }
}
