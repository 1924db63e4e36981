/*
 * Holds the outcome figures for one named group of tests. The constructor stores a name, a success
 * rate, a success count and a total count, and read-only properties return each value unchanged.
 */
namespace RaltaZa.Runners.TestStatistics
{
    public class TestStatistics : ITestStatistics
    {
        private readonly string m_Name;
        /// <summary>
        /// Stored exactly as passed in rather than computed from the two counts, so it matches them
        /// only if the caller worked it out that way.
        /// </summary>
        private readonly double m_SuccessRate;
        private readonly int m_SuccessCount;
        private readonly int m_TotalCount;

        public TestStatistics(string name, double successRate, int successCount, int totalCount)
        {
            m_Name = name;
            m_SuccessRate = successRate;
            m_SuccessCount = successCount;
            m_TotalCount = totalCount;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public double SuccessRate
        {
            get { return m_SuccessRate; }
        }

        public int SuccessCount
        {
            get { return m_SuccessCount; }
        }

        public int TotalCount
        {
            get { return m_TotalCount; }
        }
    }
}
