/*
 * A vaccine of the vaccine lookup: "IEN^Name^ShortName^CVX^Description^Inactive(1/0)".
 */
using System.Collections.Generic;
using System.Linq;
using NorroTec.Util;
using RENSAVIO.Common.Extensions;

namespace NorroTec.Model
{
    public class VaccineSearchResult
    {
        public string IEN { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// These two start as empty strings, so a result built in code without them is never null
        /// there.
        /// </summary>
        public string ShortNameTenChar { get; set; } = "";
        public string Description { get; set; } = "";
        public int CVX { get; set; }
        public bool Inactive { get; set; }
        public bool IsActive => !Inactive;
        /// <summary>
        /// FromResults never sets this, so parsed results keep false until other code sets it.
        /// </summary>
        public bool HasLot { get; set; }

        public static List<VaccineSearchResult> FromResults(List<string> rawLines)
        {
            // Blank or whitespace lines are skipped before parsing, so a trailing empty line adds
            // no result. CVX goes through ToIntDef with 0 as its default. Only a "1" in piece 6
            // makes a vaccine inactive.
            return rawLines.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => new RpcResult(x)).Select(x => new VaccineSearchResult
            {
                IEN = x.P(1),
                Name = x.P(2),
                ShortNameTenChar = x.P(3),
                CVX = x.P(4).ToIntDef(0),
                Description = x.P(5),
                Inactive = x.P(6) == "1"
            }).ToList();
        }
    }
}
