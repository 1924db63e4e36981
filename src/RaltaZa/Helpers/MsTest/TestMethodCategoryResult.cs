/*
 * Pairs an extended test name with its attribute strings and an existence flag, all fixed at
 * construction.
 */
namespace RaltaZa.Helpers
{
    public class TestMethodCategoryResult : ITestMethodCategoryResult
    {
        private readonly string m_ExtendedTestName;
        private readonly string[] m_Attributes;
        private readonly bool m_Exist;


        public TestMethodCategoryResult(string extendedTestName, string[] attributes, bool exist)
        {
            m_ExtendedTestName = extendedTestName;
            // The attribute array is stored by reference, so later changes to its elements show
            // through Attributes.
            m_Attributes = attributes;
            m_Exist = exist;
        }

        public string ExtendedTestName
        {
            get { return m_ExtendedTestName; }
        }

        public string[] Attributes
        {
            get { return m_Attributes; }
        }


        /// <summary>
        /// This reports the flag exactly as passed to the constructor.
        /// </summary>
        public bool Exist
        {
            get { return m_Exist; }
        }
    }
}
