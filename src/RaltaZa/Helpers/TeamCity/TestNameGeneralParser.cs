/*
 * Dispatches a test name to the first registered parser that accepts it and returns that parser's
 * method details. With no accepting parser, it throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Helpers.TeamCity
{
    public class TestNameGeneralParser : ITestNameGeneralParser
    {
        private readonly ITestNameParser[] m_TestNameParsers;

        public TestNameGeneralParser(IEnumerable<ITestNameParser> testNameParsers)
        {
            // The parsers are copied to an array once, so registration order is fixed. That order
            // decides which parser wins when several accept a name.
            m_TestNameParsers = testNameParsers.ToArray();
        }

        public IMethodDetails ParseMethod(string testName)
        {
            // FirstOrDefault stops at the first parser whose CanParse returns true. Later parsers
            // are not consulted even if they could also parse the name.
            var testParser = m_TestNameParsers.FirstOrDefault(p => p.CanParse(testName));  
            
            if (testParser == null)
                throw new Exception(string.Format("There is no ITestNameParser that can parse test name: '{0}'", testName));

            return testParser.ParseMethodDetails(testName);
        }
    }
}
