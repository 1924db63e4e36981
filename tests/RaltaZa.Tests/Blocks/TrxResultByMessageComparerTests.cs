/*
 * Checks that TrxResultByMessageComparer counts two failures of the same test as equal when their
 * messages differ only in a number (30 vs 60 seconds), and as different when the messages share
 * nothing. It also checks that LINQ Except honours that equality.
 */
using System;
using System.Linq;
using RaltaZa.Blocks.BuildAnalysis;
using RaltaZa.Helpers.MsTest.Domain;
using Xunit;

namespace RaltaZa.Tests.Blocks
{
    public class TrxResultByMessageComparerTests
    {
        [Fact]
        public void Equals_SameTestWithSimilarMessage_OnlyWhenTheMessagesAreAlike()
        {
            var comparer = new TrxResultByMessageComparer();
            var failure = CreateResult("Login", "Timeout while waiting for element #login-button after 30 seconds");
            var similar = CreateResult("Login", "Timeout while waiting for element #login-button after 60 seconds");
            var different = CreateResult("Login", "NullReferenceException in SessionManager.Open");

            Assert.True(comparer.Equals(failure, similar));
            Assert.False(comparer.Equals(failure, different));
            // Except compares GetHashCode before it calls Equals, so this passes only if the
            // similar result also gets the same hash from the comparer.
            Assert.Empty(new[] { failure }.Except(new[] { similar }, comparer));
        }

        /// <summary>
        /// Only the test name and the message vary; the run name, the outcome "Failed", the zero
        /// duration and the minimum dates are fixed, and the remaining arguments are null.
        /// </summary>
        private static TrxEntity CreateResult(string testName, string message)
        {
            return new TrxEntity("run", testName, TimeSpan.Zero, DateTime.MinValue, DateTime.MinValue, "Failed", message,
                                 null, null, null, null, null, null, null, null);
        }
    }
}
