// Stand-in for Visual Studio's MSTest.exe: writes the results as a Visual Studio 2010 .trx file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace MSTest
{
    public static class TrxWriter
    {
        private static readonly XNamespace Ns = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010";

        public static void Write(string resultsFile, string container, IList<TestRunner> results)
        {
            var runs = results.Select(r => new { Result = r, Id = Id(Program.FullName(r.Method)), ExecutionId = Guid.NewGuid() }).ToList();
            var passed = results.Count(r => r.Outcome == "Passed");
            // Unlike a .trx written by MSTest.exe, this file has no TestSettings, TestLists or
            // TestEntries elements, only Times, ResultSummary, TestDefinitions and Results under
            // TestRun.
            var document = new XDocument(new XElement(Ns + "TestRun",
                new XAttribute("id", Guid.NewGuid()), new XAttribute("name", Environment.UserName + "@" + Environment.MachineName + " " + DateTime.Now.ToString("s")),
                new XElement(Ns + "Times", new XAttribute("creation", results[0].Start.ToString("o")), new XAttribute("start", results[0].Start.ToString("o")),
                    new XAttribute("finish", results.Last().End.ToString("o"))),
                new XElement(Ns + "ResultSummary", new XAttribute("outcome", passed == results.Count ? "Completed" : "Failed"),
                    new XElement(Ns + "Counters", new XAttribute("total", results.Count), new XAttribute("executed", results.Count),
                        new XAttribute("passed", passed), new XAttribute("failed", results.Count(r => r.Outcome == "Failed")),
                        new XAttribute("inconclusive", results.Count(r => r.Outcome == "Inconclusive")))),
                new XElement(Ns + "TestDefinitions", runs.Select(run => new XElement(Ns + "UnitTest",
                    new XAttribute("name", run.Result.Method.Name), new XAttribute("storage", container), new XAttribute("id", run.Id),
                    new XElement(Ns + "Execution", new XAttribute("id", run.ExecutionId)),
                    new XElement(Ns + "TestCategory", Program.Categories(run.Result.Method).Select(c => new XElement(Ns + "TestCategoryItem", new XAttribute("TestCategory", c)))),
                    new XElement(Ns + "TestMethod", new XAttribute("codeBase", container),
                        new XAttribute("adapterTypeName", "Microsoft.VisualStudio.TestTools.TestTypes.Unit.UnitTestAdapter"),
                        new XAttribute("className", run.Result.Method.ReflectedType.AssemblyQualifiedName), new XAttribute("name", run.Result.Method.Name))))),
                new XElement(Ns + "Results", runs.Select(run => new XElement(Ns + "UnitTestResult",
                    new XAttribute("executionId", run.ExecutionId), new XAttribute("testId", run.Id), new XAttribute("testName", run.Result.Method.Name),
                    new XAttribute("computerName", Environment.MachineName), new XAttribute("duration", (run.Result.End - run.Result.Start).ToString(@"hh\:mm\:ss\.fffffff")),
                    new XAttribute("startTime", run.Result.Start.ToString("o")), new XAttribute("endTime", run.Result.End.ToString("o")),
                    new XAttribute("testType", "13cdc9d9-ddb5-4fa4-a97d-d965ccfc6d4b"), new XAttribute("outcome", run.Result.Outcome),
                    new XElement(Ns + "Output", new XElement(Ns + "StdOut", run.Result.StdOut),
                        run.Result.Message == null ? null : new XElement(Ns + "ErrorInfo", new XElement(Ns + "Message", run.Result.Message),
                            new XElement(Ns + "StackTrace", run.Result.StackTrace))))))));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(resultsFile)));
            document.Save(resultsFile);
        }

        private static Guid Id(string fullName)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(fullName)));
            }
        }
    }
}
