/*
 * Splits a delimited result line into pieces numbered from 1, with an empty entry at index 0, so
 * "A^B" gives P(1) = "A", P(2) = "B" and P(3) = "". A null line gives an empty list, so every P
 * returns empty, and ToString returns the line unchanged.
 */
using System.Collections.Generic;

namespace EAndMWPF.Util
{
    public class RpcResult : List<string>
    {
        private readonly string _originalResult;

        public RpcResult(string result, char delimiter = '^') : base(4)
        {
            _originalResult = result;

            if(result == null) return;

            Add(string.Empty);
            AddRange(result.Split(delimiter));
        }

        public static List<RpcResult> From(IEnumerable<string> lines)
        {
            var results = new List<RpcResult>();

            foreach(string line in lines)
                results.Add(new RpcResult(line));

            return results;
        }

        /// <summary>
        ///     Get the Pth element
        /// </summary>
        public string P(int ind)
        {
            if(ind >= Count) return string.Empty;
            return this[ind];
        }

        public override string ToString() => _originalResult;
    }
}
