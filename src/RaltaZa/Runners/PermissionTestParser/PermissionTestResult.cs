/*
 * Immutable record of one user's outcome in one permission-test category, holding every field as
 * the raw string taken from the JSON. The extractor fills it and the database saver reads it. The
 * saver writes the command-line Version rather than ChangeSetNumber to the database.
 */
namespace RaltaZa.Runners.PermissionTestParser
{
    public class PermissionTestResult:IPermissionTestResult
    {
        private readonly string m_CategoryName;
        private readonly string m_UserType;
        private readonly string m_TestPassed;
        private readonly string m_Error;
        private readonly string m_ChangeSetNumber;
        private readonly string m_Duration;

        /// <summary>
        /// Values are stored as given, including null; the saver later replaces nulls with empty
        /// strings.
        /// </summary>
        public PermissionTestResult(string categoryName, string userType, string testPassed, string error, string changeSetNumber, string durationMs)
        {
            m_CategoryName = categoryName;
            m_UserType = userType;
            m_TestPassed = testPassed;
            m_Error = error;
            m_ChangeSetNumber = changeSetNumber;
            m_Duration = durationMs;
        }

        public string CategoryName
        {
            get { return m_CategoryName; }
        }

        public string UserType
        {
            get { return m_UserType; }
        }

        public string TestPassed
        {
            get { return m_TestPassed; }
        }

        public string Error
        {
            get { return m_Error; }
        }

        public string ChangeSetNumber
        {
            get { return m_ChangeSetNumber; }
        }

        public string Duration_ms
        {
            get { return m_Duration; }
        }
    }
}
