using System.Collections.Generic;
using DuoVia.FuzzyStrings;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Blocks.BuildAnalysis
{
    /// <summary>
    /// Two results match only if the entities are equal by their own Equals and their messages are
    /// close enough.
    /// </summary>
    public class TrxResultByMessageComparer : IEqualityComparer<ITrxEntity>
    {
        public bool Equals(ITrxEntity x, ITrxEntity y)
        {
            if (!x.Equals(y))
            {
                return false;
            }

            // could be a different testname but with the same error.
            var similarity = x.Message.LongestCommonSubsequence(y.Message).Item2;
            // The similarity score in Item2 must be strictly above 0.6.
            return similarity > 0.6;
        }

        public int GetHashCode(ITrxEntity obj)
        {
            // Equals needs the same test (ITrxEntity's own equality); messages that are only alike hash differently.
            return obj.GetHashCode();
        }
    }
}
