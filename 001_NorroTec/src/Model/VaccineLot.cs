/*
 * A lot of a vaccine: "IEN^LotID^ExpirationDate(FileMan)".
 */
using System;
using NorroTec.Util;
using RENSAVIO.Common;

namespace NorroTec.Model
{
    public class VaccineLot
    {
        /// <summary>
        /// Lets a lot be built in code without a server line.
        /// </summary>
        public VaccineLot()
        {
        }

        public VaccineLot(RpcResult result)
        {
            IEN = result.P(1);
            ID = result.P(2);
            // ExpirationDate stays null unless piece 3 is a FileMan date.
            if (DateFunctions.IsFMDateTime(result.P(3)))
                ExpirationDate = DateFunctions.FMDateStrToDate(result.P(3));
        }

        public string ID { get; set; }
        public string IEN { get; set; }
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Lists that show a lot without a template display its lot ID.
        /// </summary>
        public override string ToString() => ID;
    }
}
