/*
 * Holds one test result read from a TRX file and converts its outcome text into the TestManagement
 * TestOutcome enum. Equality and hash code use only TestName, so two results with the same name
 * count as one in sets and dictionaries. TestLocation turns the stored class and test names into a
 * "Class.Method" label.
 */
using System;
using System.Linq;
using Microsoft.TeamFoundation.TestManagement.Client;

namespace RaltaZa.Helpers.MsTest.Domain
{
    public class TrxEntity : ITrxEntity
    {
        public TrxEntity(string testRunId, string testName, TimeSpan duration, DateTime startTime, DateTime endTime,
            string testOutcome, string message, string stackTrace, string storage, string fullyQualifiedClassName, 
            string fullClassName, string className, string assemblyName, string stdOut, string trxFilePath)
        {
            TestRunId = testRunId;
            TestName = testName;
            Duration = duration;
            StartTime = startTime;
            EndTime = endTime;
            Message = message;
            StackTrace = stackTrace;
            Storage = storage;
            FullyQualifiedClassName = fullyQualifiedClassName;
            FullClassName = fullClassName;
            ClassName = className;
	        AssemblyName = assemblyName;
            StdOut = stdOut;
            TrxFilePath = trxFilePath;

            // An empty or null outcome maps to Aborted, "PassedButRunAborted" to Passed and
            // "NotRunnable" to NotExecuted. Any other text must match a TestOutcome name exactly,
            // because Enum.Parse is case-sensitive here and throws ArgumentException for unknown
            // names.
            if (string.IsNullOrEmpty(testOutcome))
                TestOutcome = TestOutcome.Aborted;
            else if (testOutcome == "PassedButRunAborted")
                TestOutcome = TestOutcome.Passed;
            else if (testOutcome == "NotRunnable")
                TestOutcome = TestOutcome.NotExecuted;
            else
                TestOutcome = (TestOutcome) Enum.Parse(typeof (TestOutcome), testOutcome);
        }

        public string TestRunId { get; private set; }
        public string TestName { get; private set; }
        public TimeSpan Duration { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TestOutcome TestOutcome { get; private set; }
        public string Message { get; private set; }
        public string StackTrace { get; private set; }
        public string Storage { get; private set; }
        public string FullyQualifiedClassName { get; private set; }
        public string FullClassName { get; private set; }
        public string AssemblyName { get; private set; }
        public string StdOut { get; private set; }
        public string TrxFilePath { get; set; }
        public string ClassName { get; private set; }

        /// <summary>
        /// Every outcome other than Passed counts as failed, including NotExecuted and Aborted.
        /// </summary>
        public bool IsFailed()
        {
            return TestOutcome != TestOutcome.Passed;
        }

        public string TestLocation()
        {
            // A name containing a space is treated as a data-driven test, and
            // FullyQualifiedClassName is used unchanged.
            bool IsDataTest = TestName.Contains(' ');
            string testClass = String.Empty;
            if (IsDataTest)
            {
                testClass = FullyQualifiedClassName;
            }
            else
            {
                if (FullClassName != null)
                {
                    // For example, "Ns.Sub.LoginTests, MyAssembly" becomes "Ns.Sub.LoginTests" and
                    // then "LoginTests". A null FullClassName leaves the class empty, giving
                    // ".Method".
                    testClass = FullClassName.Split(',').First();
                    testClass = testClass.Split('.').Last();
                }
            }
            // Keeps the text after the last ")_". For example, "Row (1)_CheckLogin" gives
            // "CheckLogin", while a name without ")_" is kept whole.
            string testName = TestName.Split(new[] {")_"}, StringSplitOptions.RemoveEmptyEntries).Last();
            return String.Format("{0}.{1}", testClass, testName);
        }

        protected bool Equals(TrxEntity other)
        {
            return string.Equals(TestName, other.TestName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived type never equals a
            // base TrxEntity.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((TrxEntity) obj);
        }

        public override int GetHashCode()
        {
            return TestName != null ? TestName.GetHashCode() : 0;
        }

        public override string ToString()
        {
            return String.Format("TestName: {0}, TestOutcome: {1}, Message: {2}, Storage: {3}", TestName, TestOutcome, Message, Storage);
        }
    }
}
