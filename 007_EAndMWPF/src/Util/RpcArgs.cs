/*
 * A 1-based argument list. Reading outside 1..Count yields an empty string, and items are returned
 * as strings. Writing past the end pads with empty strings, so setting [3] on an empty list first
 * adds two "" entries.
 */
using System.Collections.Generic;

namespace EAndMWPF.Util
{
    public class RpcArgs : List<object>
    {
        public RpcArgs()
        {
        }

        public RpcArgs(int capacity) : base(capacity)
        {
        }

        public new object this[int ind]
        {
            get
            {
                if(ind < 1 || ind > Count) return "";
                return base[ind-1]?.ToString() ?? "";
            }
            set
            {
                while(Count < ind)
                    Add("");

                base[ind-1] = value;
            }
        }

        public static implicit operator object[](RpcArgs me) => me.ToArray();

        /// <summary>
        /// Joins each item's text, so "a", "", "b" gives "a^^b".
        /// </summary>
        public string AsDelimitedString(string delimiter = "^") => string.Join(delimiter, this);
    }
}
