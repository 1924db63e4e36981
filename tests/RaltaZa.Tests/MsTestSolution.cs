using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Microsoft.CSharp;

namespace RaltaZa.Tests
{
    /// <summary>
    /// A solution folder whose Binaries/Debug holds Calc.Tests.dll (compiled here against MSTest.TestFramework 1.4.0:
    /// CalcTests.Adds passes and prints the environment variable A, CalcTests.Fails fails, CalcTests.Skipped is ignored;
    /// WebTests.Opens is a Web Testegator test) with the framework and version dlls; meanwhile the tasklist/taskkill stand-ins are on PATH
    /// and the TFS stand-in keeps its state in the folder "tfs".
    /// </summary>
    public sealed class MsTestSolution : IDisposable
    {
        /// <summary>
        /// Adds prints "A=" plus the variable A, so tests can check the environment passed to the
        /// run.
        /// </summary>
        private const string Source = @"using System; using Microsoft.VisualStudio.TestTools.UnitTesting; using ValraLor.Infrastructure.Common.Testegator;
[assembly: System.Reflection.AssemblyInformationalVersion(""v1.2.3-0, c42"")]
namespace Calc.Tests
{
    [TestClass] public class CalcTests
    {
        [TestMethod, TestCategory(""smoke"")] public void Adds() { Console.Write(""A="" + Environment.GetEnvironmentVariable(""A"")); Assert.AreEqual(4, 2 + 2); }
        [TestMethod] public void Fails() { Assert.AreEqual(5, 2 + 2); }
        [TestMethod, Ignore] public void Skipped() { }
    }
    [TestClass, TestegatorType(TestegatorTestType.Web)] public class WebTests
    {
        [TestMethod] public void Opens() { }
    }
}";
        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// PATH is captured at construction and restored by Dispose.
        /// </summary>
        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");

        public MsTestSolution()
        {
            var binaries = System.IO.Path.Combine(Path, "Binaries", "Debug");
            Directory.CreateDirectory(binaries);
            // Taken from the test output folder and later copied beside Calc.Tests.dll so it can
            // load them.
            var references = new[] { "Microsoft.VisualStudio.TestPlatform.TestFramework.dll", "ValraLor.Infrastructure.Common.dll" }
                .Select(name => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name)).ToArray();
            // The System.Runtime facade is only compiled against. It is not in references, so it
            // is not copied.
            var parameters = new CompilerParameters(references.Concat(new[] { System.IO.Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "Facades", "System.Runtime.dll") }).ToArray(),
                                                    System.IO.Path.Combine(binaries, "Calc.Tests.dll"));
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, Source);
            // All compiler errors go into one message, so a broken Source fails the fixture at
            // once.
            if (results.Errors.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>()));
            foreach (var reference in references)
                File.Copy(reference, System.IO.Path.Combine(binaries, System.IO.Path.GetFileName(reference)));
            Environment.SetEnvironmentVariable("PATH", StandIns.Folder("TaskKill") + System.IO.Path.PathSeparator + m_Path);
            Environment.SetEnvironmentVariable("TASKKILL_STANDIN_LOG", System.IO.Path.Combine(Path, "taskkill.log"));
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", System.IO.Path.Combine(Path, "tfs"));
        }

        public string Path
        {
            get { return m_Folder.Path; }
        }

        /// <summary>Writes a tests catalog naming Calc.Tests.dll at the solution-relative path.</summary>
        public void WriteCatalog(string relativePath)
        {
            m_Folder.Write(relativePath, @"<UnitTestsCatalog xmlns=""http://schemas.valralor.com/UnitTestsCatalog.xsd""><UnitTests><UnitTest Assembly=""Calc.Tests.dll"" /></UnitTests></UnitTestsCatalog>");
        }

        /// <summary>Writes a file of the TFS stand-in's state.</summary>
        public void WriteTfs(string relativePath, string text)
        {
            m_Folder.Write(System.IO.Path.Combine("tfs", relativePath), text);
        }

        /// <summary>The outcome of each test of the .trx files in the folder whose names start with the prefix, as "Name:Outcome".</summary>
        public string[] Outcomes(string resultsFolder, string prefix)
        {
            XNamespace ns = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010";
            // Throws if the results folder is missing. The sort keeps the order independent of
            // file order, giving for example "Adds:Passed".
            return Directory.GetFiles(System.IO.Path.Combine(Path, resultsFolder), prefix + "*.trx")
                .SelectMany(file => XDocument.Load(file).Descendants(ns + "UnitTestResult"))
                .Select(result => result.Attribute("testName").Value + ":" + result.Attribute("outcome").Value)
                .OrderBy(outcome => outcome).ToArray();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", m_Path);
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            m_Folder.Dispose();
        }
    }
}
