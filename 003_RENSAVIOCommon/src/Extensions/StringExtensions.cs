/*
 * Extension members on strings: case-insensitive comparisons, the number-first form of the M
 * $PIECE function (MFunctions holds the delimiter-first forms), and conversions that join the
 * Utility helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENSAVIO.Common.Extensions
{
    public static class StringExtensions
    {
        public static bool EqualsI(this string s, string other) => string.Equals(s, other, StringComparison.OrdinalIgnoreCase);

        public static bool StartsWithI(this string s, string value) => s.StartsWith(value, StringComparison.OrdinalIgnoreCase);

        public static bool EndsWithI(this string s, string value) => s.EndsWith(value, StringComparison.OrdinalIgnoreCase);

        public static bool ContainsI(this string s, string value) => s.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// True when any item equals the value, ignoring case.
        /// </summary>
        public static bool ContainsI(this IEnumerable<string> items, string value) => items.Any(x => x.EqualsI(value));

        /// <summary>
        /// The n-th (1-based) piece of s split at delim, as M's $PIECE(s, delim, n).
        /// </summary>
        public static string Piece(this string s, int n, string delim = MFunctions.U) => MFunctions.Piece(s, delim, n);

        public static int ToIntDef(this string s, int deflt = 0) => Utility.StrToIntDef(s, deflt);

        public static string ProperCase(this string s) => Utility.MixedCase(s);

        public static string ToTitleCase(this string s) => Utility.MixedCase(s);

        /// <summary>
        /// True for null, empty or white space only; callable on a null string.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string s) => string.IsNullOrWhiteSpace(s);
    }
}
