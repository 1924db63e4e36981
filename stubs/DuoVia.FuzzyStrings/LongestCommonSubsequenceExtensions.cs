// Stand-in for DuoVia.FuzzyStrings' LongestCommonSubsequence extension: the subsequence and its length
// relative to the longer string's length (0..1), compared case-insensitively like the original's default.
using System;
using System.Text;

namespace DuoVia.FuzzyStrings
{
    public static class LongestCommonSubsequenceExtensions
    {
        /// <summary>
        /// DuoVia's method also takes an optional caseSensitive argument; this stub has none, so
        /// the comparison is always case-insensitive.
        /// </summary>
        public static Tuple<string, double> LongestCommonSubsequence(this string input, string comparedTo)
        {
            if (string.IsNullOrWhiteSpace(input) || string.IsNullOrWhiteSpace(comparedTo))
            {
                return new Tuple<string, double>(string.Empty, 0.0d);
            }

            var first = input.ToLowerInvariant();
            var second = comparedTo.ToLowerInvariant();

            var subsequence = new StringBuilder();
            Hirschberg(first, 0, first.Length, second, 0, second.Length, subsequence);

            var ratio = subsequence.Length / (double)Math.Max(first.Length, second.Length);
            return new Tuple<string, double>(subsequence.ToString(), ratio);
        }

        // Linear-space LCS (Hirschberg): messages compared here can be long stack traces.
        private static void Hirschberg(string a, int aStart, int aEnd, string b, int bStart, int bEnd, StringBuilder result)
        {
            var aLength = aEnd - aStart;
            var bLength = bEnd - bStart;
            if (aLength == 0 || bLength == 0)
            {
                return;
            }

            if (aLength == 1)
            {
                if (b.IndexOf(a[aStart], bStart, bLength) >= 0)
                {
                    result.Append(a[aStart]);
                }

                return;
            }

            var aMiddle = aStart + aLength / 2;
            var forward = LcsLengths(a, aStart, aMiddle, b, bStart, bEnd, false);
            var backward = LcsLengths(a, aMiddle, aEnd, b, bStart, bEnd, true);

            var bestSplit = 0;
            var bestLength = -1;
            for (var split = 0; split <= bLength; split++)
            {
                var length = forward[split] + backward[bLength - split];
                if (length > bestLength)
                {
                    bestLength = length;
                    bestSplit = split;
                }
            }

            Hirschberg(a, aStart, aMiddle, b, bStart, bStart + bestSplit, result);
            Hirschberg(a, aMiddle, aEnd, b, bStart + bestSplit, bEnd, result);
        }

        // Last row of the LCS length table of a[aStart..aEnd) against every prefix of b[bStart..bEnd)
        // (against every suffix, read backwards, when reversed is set).
        private static int[] LcsLengths(string a, int aStart, int aEnd, string b, int bStart, int bEnd, bool reversed)
        {
            var bLength = bEnd - bStart;
            var previous = new int[bLength + 1];
            var current = new int[bLength + 1];

            for (var i = 0; i < aEnd - aStart; i++)
            {
                var aChar = reversed ? a[aEnd - 1 - i] : a[aStart + i];
                current[0] = 0;
                for (var j = 1; j <= bLength; j++)
                {
                    var bChar = reversed ? b[bEnd - j] : b[bStart + j - 1];
                    current[j] = aChar == bChar
                        ? previous[j - 1] + 1
                        : Math.Max(previous[j], current[j - 1]);
                }

                var swap = previous;
                previous = current;
                current = swap;
            }

            return previous;
        }
    }
}
