/*
 * Exception that carries only a message, with no added data.
 */
using System;

namespace RaltaZa.Blocks.TestStatistics
{
    internal class TestStatisticsException : Exception
    {
        public TestStatisticsException(string message) : base(message)
        {
            
        }
    }
}
