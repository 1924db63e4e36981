/*
 * Read-only view of a test case record: system id, automation developer and state, implementation
 * method, location, last outcome and date, and stabilization tags.
 */
using System;

namespace RaltaZa.Helpers
{
    public interface ITestCaseResult
    {
        int SystemId { get; }
        string AutomationDeveloper { get; }
        string AutomationState { get; }
        string ImplementationMethond { get; }
        string TestLocation { get; }
        string LastOutcome { get; }
        DateTime LastTestDate { get; }
        string[] StabilizationTags { get; }
    }
}
