/*
 * Holds one contraindication for a vaccine (source, IEN, reaction and optional date), built either
 * from a full server result or from a defaults lookup row with a source supplied by the caller.
 */
using System;
using System.Diagnostics;
using NorroTec.Util;
using RENSAVIO.Common.Extensions;

namespace NorroTec.Model {
	[DebuggerDisplay("{Source} ({IEN}) - {Reaction}  Date: {Date}")]
    public class Contraindication
    {
        public Contraindication() {

        }

        /// <summary>
        /// Needs at least six entries and reads positions 2 to 5; shorter input throws
        /// ArgumentException.
        /// </summary>
        public Contraindication(RpcResult result) {
            // IEN~Source~Reaction~Date(optional)
            if (result.Count < 6)
                throw new ArgumentException("Input does not contain necessary number of pieces", nameof(result));

            this.IEN = result[2];
            this.Source = result[3];
            this.Reaction = result[4];
            this.Date = result[5];
        }

        public string Date { get; set; }

        public string IEN { get; set; }

        public string Reaction { get; set; }

        public string Source { get; set; }

        /// <summary>
        /// Example: Source "S", Reaction "R" and Date "D" give "S: R (D)", and a blank Date gives
        /// "S: R".
        /// </summary>
        public string ToolTip => Source + ": " + Reaction + (string.IsNullOrWhiteSpace(Date) ? "" : $" ({Date})");

        public static Contraindication FromDefaultsLookup(string source, RpcResult pieces) {
            return new Contraindication {
                Source = source,
                IEN = pieces[1],
                Reaction = pieces[2],
                Date = pieces[3]
            };
        }
    }
}
