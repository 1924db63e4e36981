/*
 * Holds one test case's automation metadata and its most recent run outcome. All values are set
 * once in the constructor and exposed through read-only properties.
 */
using System;

namespace RaltaZa.Helpers
{
    public class TestCaseResult : ITestCaseResult
    {
        private readonly int m_SystemId;
        private readonly string m_AutomationDeveloper;
        private readonly string m_AutomationState;
        private readonly string m_ImplementationMethond;
        private readonly string m_TestLocation;
        private readonly string m_LastOutcome;
        private readonly DateTime m_LastTestDate;
        /// <summary>
        /// This keeps the caller's array reference, not a copy.
        /// </summary>
        private readonly string[] m_StabilizationTag;

        /// <summary>
        /// No argument is validated, so null strings and a null tag array are stored as given.
        /// </summary>
        public TestCaseResult(int systemId, string automationDeveloper, string automationState, string implementationMethond,
            string testLocation, string lastOutcome, DateTime lastTestDate, string[] stabilizationTags)
        {
            m_SystemId = systemId;
            m_AutomationDeveloper = automationDeveloper;
            m_AutomationState = automationState;
            m_ImplementationMethond = implementationMethond;
            m_TestLocation = testLocation;
            m_LastOutcome = lastOutcome;
            m_LastTestDate = lastTestDate;
            m_StabilizationTag = stabilizationTags;
        }

        public int SystemId
        {
            get { return m_SystemId; }
        }

        public string AutomationDeveloper
        {
            get { return m_AutomationDeveloper; }
        }

        public string AutomationState
        {
            get { return m_AutomationState; }
        }

        public string ImplementationMethond
        {
            get { return m_ImplementationMethond; }
        }      

        public string TestLocation
        {
            get { return m_TestLocation; }
        }      

        public string LastOutcome
        {
            get { return m_LastOutcome; }
        }

        /// <summary>
        /// DateTime is a value type, so the stored date cannot change after construction.
        /// </summary>
        public DateTime LastTestDate
        {
            get { return m_LastTestDate; }
        }

        /// <summary>
        /// This returns the same array instance that was passed in. Changes made to its elements by
        /// the caller or by any reader are visible through this property, even though the field is
        /// readonly.
        /// </summary>
        public string[] StabilizationTags
        {
            get { return m_StabilizationTag; }
        }
    }
}
