/*
 * Lookup item for a location, built from a server result, from an IEN and name, or from "IEN~Name"
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorroTec.Base;
using NorroTec.Util;
using RENSAVIO.Common.Extensions;

namespace NorroTec.Model
{
	public class Location : FenbebexLookupResponse
	{

		public Location()
		{
        }

        public Location(RpcResult pieces) : base(pieces)
        {
        }

        public Location(int ien, string name) : base(ien, name)
        {

        }

        /// <summary>
        /// The text must split into exactly two '~' pieces; the IEN goes through ToIntDef(0) and
        /// the name is kept as it is.
        /// </summary>
        public Location(string combinedRecord)
		{
			var pieces = combinedRecord.Split('~');
			if (pieces.Length != 2)
				throw new ArgumentException("Input does not follow the convention of 'IEN^Name'");

			this.IEN = pieces[0].ToIntDef(0);
			this.Name = pieces[1];
		}

		public static List<Location> FromResults(IEnumerable<RpcResult> results) {
			return results.Select(x => new Location(x)).ToList();
		}
	}
}
