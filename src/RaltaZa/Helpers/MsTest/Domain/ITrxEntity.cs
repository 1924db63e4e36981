/*
 * One test result entry from a trx file: run id, test name, timings, outcome, message, stack
 * trace, class and assembly names, and standard output.
 */
using System;
using Microsoft.TeamFoundation.TestManagement.Client;

namespace RaltaZa.Helpers.MsTest.Domain
{
    public interface ITrxEntity
    {
        string TestRunId { get; }
        string TestName { get; }
        TimeSpan Duration { get; }
        DateTime StartTime { get; }
        DateTime EndTime { get; }
        /// <summary>
        /// TestOutcome is the TFS test management client's outcome type.
        /// </summary>
        TestOutcome TestOutcome { get; }
        string Message { get; }
        string StackTrace { get; }
        string Storage { get; }
        string FullyQualifiedClassName { get; }
        string FullClassName { get; }
        string AssemblyName { get; }
        string StdOut { get; }
        string ClassName { get; }
        /// <summary>
        /// TrxFilePath is the only settable member, so it can be assigned after the entity exists.
        /// </summary>
        string TrxFilePath { get; set; }
        bool IsFailed();
        string TestLocation();
    }
}
