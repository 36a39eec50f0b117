/*
 * A vaccine's entry defaults: "Volume^VISDate(FileMan)^LotIEN".
 */
using System;
using System.Globalization;
using NorroTec.Util;
using RENSAVIO.Common;

namespace NorroTec.Model
{
    public class ImmunizationDefaults
    {
        public ImmunizationDefaults(RpcResult result)
        {
            // Parsed with the invariant culture, so "0.5" reads as 0.5 whatever the machine's
            // locale. A blank or unreadable piece leaves Volume null.
            if (double.TryParse(result.P(1), NumberStyles.Float, CultureInfo.InvariantCulture, out var volume))
                Volume = volume;
            // VisDate stays null unless piece 2 is a FileMan date.
            if (DateFunctions.IsFMDateTime(result.P(2)))
                VisDate = DateFunctions.FMDateStrToDate(result.P(2));
            LotIEN = result.P(3);
        }

        public double? Volume { get; }
        public DateTime? VisDate { get; }
        public string LotIEN { get; }
    }
}
