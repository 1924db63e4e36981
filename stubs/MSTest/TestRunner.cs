// Stand-in for Visual Studio's MSTest.exe: runs one test method ([TestInitialize], the test, [TestCleanup]) and keeps its outcome.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MSTest
{
    public class TestRunner
    {
        public MethodInfo Method { get; private set; }
        public string Outcome { get; private set; }
        public string Message { get; private set; }
        public string StackTrace { get; private set; }
        public string StdOut { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }

        /// <summary>
        /// Only [TestInitialize] and [TestCleanup] wrap the test here; unlike MSTest,
        /// [AssemblyInitialize], [ClassInitialize], [ExpectedException] and [Timeout] are not
        /// honoured, so a test that expects its exception is reported Failed.
        /// </summary>
        public static TestRunner Run(MethodInfo method)
        {
            var result = new TestRunner { Method = method, Outcome = "Passed", Start = DateTime.Now };
            var output = new StringWriter();
            var previousOut = Console.Out;
            Console.SetOut(output);
            try
            {
                var instance = Activator.CreateInstance(method.ReflectedType);
                Invoke(instance, "TestInitializeAttribute");
                try
                {
                    method.Invoke(instance, null);
                }
                finally
                {
                    Invoke(instance, "TestCleanupAttribute");
                }
            }
            catch (Exception ex)
            {
                var error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                result.Outcome = error.GetType().Name == "AssertInconclusiveException" ? "Inconclusive" : "Failed";
                result.Message = error.GetType().FullName + ": " + error.Message;
                result.StackTrace = error.StackTrace;
            }
            finally
            {
                Console.SetOut(previousOut);
            }

            result.StdOut = output.ToString();
            result.End = DateTime.Now;
            return result;
        }

        private static void Invoke(object instance, string attributeName)
        {
            foreach (var method in instance.GetType().GetMethods().Where(m => Program.Has(m, attributeName)))
                method.Invoke(instance, null);
        }
    }
}
