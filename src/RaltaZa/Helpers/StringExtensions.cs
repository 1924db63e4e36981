/*
 * Substring test with a chosen comparison: "Build" in "rebuild" is true under OrdinalIgnoreCase
 * and false under Ordinal.
 */
using System;

namespace RaltaZa.Helpers
{
    public static class StringExtensions
    {
        public static bool Contains(this string text, string value, StringComparison comparisonType)
        {
            return text.IndexOf(value, comparisonType) >= 0;
        }
    }
}
