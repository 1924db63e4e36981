using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Helpers.MsTest
{
    /// <summary>
    /// Reads MSTest .trx files into ITrxEntity items, one per UnitTestResult, in file order.
    /// </summary>
    public class TrxFileParser : ITrxFileParser
    {
        private readonly IFileSystem m_FileSystem;
        /// <summary>
        /// Captures the dotted type name before the first ", ". Example: "A.B.MyTests, MyAsm,
        /// Version=…" gives "A.B.MyTests".
        /// </summary>
        private static readonly Regex ClassNameRegex = new Regex(@"^(?<className>(([a-zA-Z\<\>_0-9]+)\.)*([a-zA-Z\<\>_0-9]+))\,\s", RegexOptions.Compiled);

        public TrxFileParser(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        public IList<ITrxEntity> Parse(string trxFilePath)
        {
            // XDocument.Load reads the whole stream, so disposing it after Parse returns is fine.
            using (var stream = m_FileSystem.File.OpenRead(trxFilePath))
            {
                return Parse(stream, trxFilePath);
            }
        }

        public IList<ITrxEntity> Parse(Stream stream, string trxFilePath = null)
        {
            XDocument xdoc = XDocument.Load(stream);
            // Only elements in this namespace are matched. A file using another namespace yields
            // an empty list.
            var defaultNs = (XNamespace)"http://microsoft.com/schemas/VisualStudio/TeamTest/2010";

            List<XElement> testResultsInfo = xdoc.Descendants(defaultNs + "Results").Select(data => data).Descendants(defaultNs + "UnitTestResult").ToList();

            var testRecords = new List<TestRecord>();
            foreach (XElement testDef in testResultsInfo)
            {
                // testId and testName are required; without them this throws. Missing timing
                // attributes fall back to zero duration and a fixed start/end. A missing outcome
                // becomes empty, which TrxEntity maps to Aborted.
                var testResult = new TestRecord(testDef.Attribute("testId").Value,
                  testDef.Attribute("testName").Value, 
                  GetAttribute(testDef, "duration", "0"),
                  GetAttribute(testDef, "startTime", "2000-01-01T00:00:00"),
                  GetAttribute(testDef, "endTime", "2000-01-01T00:00:00"),
                  GetAttributeValue(testDef, "outcome"),
                  testDef.Descendants(defaultNs + "Output").Descendants(defaultNs + "ErrorInfo").Descendants(defaultNs + "Message"),
                  testDef.Descendants(defaultNs + "Output").Descendants(defaultNs + "ErrorInfo").Descendants(defaultNs + "StackTrace"),
                  testDef.Descendants(defaultNs + "Output").Descendants(defaultNs + "StdOut"),
                  trxFilePath
                    );
                testRecords.Add(testResult);
            }

            var xTestDefinitions = xdoc.Descendants(defaultNs + "TestDefinitions").Select(data => data).Descendants(defaultNs + "UnitTest").ToList();
            // ToDictionary throws if two UnitTest definitions share an id.
            var testDefinitions = xTestDefinitions.Select(n => CreateTestDefinition(n, defaultNs)).ToDictionary(r => r.TestId, r => r);

            return testRecords.Select(r => CreateTrxEntity(r, testDefinitions)).Cast<ITrxEntity>().ToList();
        }

        private static string GetAttribute(XElement element, string name, string defaultValue)
        {
            return element.Attribute(name) != null ? element.Attribute(name).Value : defaultValue;
        }

        private TrxEntity CreateTrxEntity(TestRecord record, IReadOnlyDictionary<string, TestDefinition> testDefinitions)
        {
            // Each result's testId must have a matching UnitTest id, or the lookup throws
            // KeyNotFoundException.
            var testDefinition = testDefinitions[record.TestRunId];

            // With no regex match the group value is empty. LastIndexOf then returns -1, so
            // Substring(0) also yields an empty name.
            var classNameParsed = ClassNameRegex.Match(testDefinition.ClassName).Groups["className"].Value;
            var className = classNameParsed.Substring(classNameParsed.LastIndexOf(".", StringComparison.Ordinal) + 1);

            return new TrxEntity(record.TestRunId,
                record.TestName,
                record.Duration,
                record.StartTime,
                record.EndTime,
                record.TestOutcome,
                record.Message.Select(i => i.Value).FirstOrDefault(),
                record.StackTrace.Select(i => i.Value).FirstOrDefault(),
                testDefinition.Storage,
                testDefinition.ClassName,
                classNameParsed,
                className,
                string.IsNullOrEmpty(testDefinition.Storage) ? string.Empty : m_FileSystem.Path.GetFileName(testDefinition.Storage),
                record.StdOutElements.Select(i => i.Value).FirstOrDefault(),
                record.TrxFilePath);
        }

        /// <summary>
        /// Each UnitTest must hold exactly one TestMethod with a className, or Single throws.
        /// </summary>
        private static TestDefinition CreateTestDefinition(XElement n, XNamespace defaultNs)
        {
            var storage = n.Attribute("storage")?.Value;
            return new TestDefinition(n.Attribute("id").Value, storage ?? string.Empty, 
                n.Descendants(defaultNs + "TestMethod").Single().Attribute("className").Value);
        }

        private static string GetAttributeValue(XElement src, string attributeName)
        {
            XAttribute attribute = src.Attribute(attributeName);
            return attribute == null ? string.Empty : attribute.Value;
        }

        private class TestDefinition
        {
            private readonly string m_TestId;
            private readonly string m_Storage;
            private readonly string m_ClassName;

            public string TestId
            {
                get { return m_TestId; }
            }

            public string Storage
            {
                get { return m_Storage; }
            }

            public string ClassName
            {
                get { return m_ClassName; }
            }

            public TestDefinition(string testId, string storage, string className)
            {
                m_TestId = testId;
                m_Storage = storage;
                m_ClassName = className;
            }
        }

        private class TestRecord
        {
            private readonly string m_TestRunId;
            private readonly string m_TestName;
            private readonly string m_TestOutcome;
            private readonly IEnumerable<XElement> m_Message;
            private readonly IEnumerable<XElement> m_StackTrace;
            private readonly IEnumerable<XElement> m_StdOutElements;

            public string TestRunId
            {
                get { return m_TestRunId; }
            }

            public string TestName
            {
                get { return m_TestName; }
            }

            public TimeSpan Duration { get; private set; }
            public DateTime StartTime { get; private set; }
            public DateTime EndTime { get; private set; }

            public string TestOutcome
            {
                get { return m_TestOutcome; }
            }

            public IEnumerable<XElement> Message
            {
                get { return m_Message; }
            }

            public IEnumerable<XElement> StackTrace
            {
                get { return m_StackTrace; }
            }

            public IEnumerable<XElement> StdOutElements
            {
                get { return m_StdOutElements; }
            }

            public string TrxFilePath { get; set; }
            
            /// <summary>
            /// Parsing uses the current culture. Malformed duration or time text throws
            /// FormatException here.
            /// </summary>
            public TestRecord(string testRunId, string testName, string duration, string startTime, string endTime,
                string testOutcome, IEnumerable<XElement> message, IEnumerable<XElement> stackTrace, IEnumerable<XElement> stdOutElements, string trxFilePath)
            {
                TrxFilePath = trxFilePath;
                m_TestRunId = testRunId;
                m_TestName = testName;
                Duration = TimeSpan.Parse(duration);
                StartTime = DateTime.Parse(startTime);
                EndTime = DateTime.Parse(endTime);
                m_TestOutcome = testOutcome;
                m_Message = message;
                m_StackTrace = stackTrace;
                m_StdOutElements = stdOutElements;
            }
        }
    }
}
