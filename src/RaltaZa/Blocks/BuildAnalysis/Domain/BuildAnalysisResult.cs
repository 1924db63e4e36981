/*
 * Holds one analyzed test failure as an immutable record. It keeps the test's name, message, stack
 * trace, class and output; the suspected change's changeset and comment; the chosen reason; the
 * investigator's username; and the original and current test entities. Every value is set once in
 * the constructor and exposed through read-only properties.
 */
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Blocks.BuildAnalysis.Domain
{
    public class BuildAnalysisResult : IBuildAnalysisResult
    {
        private readonly string m_TestName;
        private readonly string m_Message;
        private readonly string m_StackTrace;
        private readonly string m_InvestigatorUsername;
        private readonly string m_Changeset;
        private readonly string m_Comment;
        private readonly BuildAnalysisResultReason m_Reason;
        private readonly string m_ClassName;
        private readonly string m_StdOut;
        private readonly ITrxEntity m_Original;
        private readonly ITrxEntity m_Current;

        public BuildAnalysisResult(string testName, string message, string stackTrace, string investigatorUsername,
            string changeset, string comment, BuildAnalysisResultReason reason, string className, string stdOut,  ITrxEntity original, ITrxEntity current)
        {
            m_TestName = testName;
            m_Message = message;
            m_StackTrace = stackTrace;
            m_InvestigatorUsername = investigatorUsername;
            m_Changeset = changeset;
            m_Comment = comment;
            m_Reason = reason;
            m_ClassName = className;
            m_StdOut = stdOut;
            m_Original = original;
            m_Current = current;
        }

        public string TestName
        {
            get { return m_TestName; }
        }

        public string InvestigatorUsername
        {
            get { return m_InvestigatorUsername; }
        }

        public string Message
        {
            get { return m_Message; }
        }

        public string StackTrace
        {
            get { return m_StackTrace; }
        }

        public string Changeset
        {
            get { return m_Changeset; }
        }

        public string Comment
        {
            get { return m_Comment; }
        }

        public BuildAnalysisResultReason Reason
        {
            get { return m_Reason; }
        }

        public string ClassName
        {
            get { return m_ClassName; }
        }

        public string StdOut
        {
            get { return m_StdOut; }
        }

        /// <summary>
        /// IsAssigned is derived, not stored: a result counts as assigned only when an investigator
        /// username is present. The empty string the factory uses for unstable tests, known errors
        /// and changes without a user therefore leaves it unassigned.
        /// </summary>
        public bool IsAssigned
        {
            get { return !string.IsNullOrEmpty(InvestigatorUsername); }
        }

        /// <summary>
        /// Original and Current can be the same entity, as with known infrastructure errors, where
        /// the failing test is passed for both.
        /// </summary>
        public ITrxEntity Original
        {
            get { return m_Original; }
        }

        public ITrxEntity Current
        {
            get { return m_Current; }
        }
    }
}
