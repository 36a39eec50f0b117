/*
 * String functions of the M language that server replies are parsed with: $PIECE, $LENGTH with a
 * delimiter, $TRANSLATE and a repeated string. Pieces are 1-based; a piece past the end is "".
 */
using System;
using System.Linq;
using System.Text;

namespace RENSAVIO.Common
{
    public static class MFunctions
    {
        /// <summary>
        /// The field delimiter of server replies.
        /// </summary>
        public const string U = "^";

        public static string Piece(this string s, string delim, int n = 1) => Piece(s, delim, n, n);

        /// <summary>
        /// Pieces from..to joined by delim, as M's $PIECE(s, delim, from, to).
        /// </summary>
        public static string Piece(this string s, string delim, int from, int to)
        {
            if (string.IsNullOrEmpty(s) || from > to || to < 1) return "";
            var parts = s.Split(new[] { delim }, StringSplitOptions.None);
            from = Math.Max(from, 1);
            if (from > parts.Length) return "";
            return string.Join(delim, parts, from - 1, Math.Min(to, parts.Length) - from + 1);
        }

        public static int PieceCount(string s, string delim) => s == null ? 0 : s.Split(new[] { delim }, StringSplitOptions.None).Length;

        /// <summary>
        /// Replaces each character of s found in from with the character at the same place in to,
        /// or drops it when to is shorter, as M's $TRANSLATE.
        /// </summary>
        public static string Xlate(this string s, string from, string to)
        {
            var sb = new StringBuilder(s.Length);
            foreach (var c in s) {
                var i = from.IndexOf(c);
                if (i < 0) sb.Append(c);
                else if (i < to.Length) sb.Append(to[i]);
            }
            return sb.ToString();
        }

        public static string RepeatStr(string s, int n) => n <= 0 ? "" : string.Concat(Enumerable.Repeat(s, n));
    }
}
