/*
 * Lookup item for a reason a vaccination was refused, with FromResults turning each server result
 * into one while keeping their order.
 */
using NorroTec.Base;
using NorroTec.Util;
using System.Collections.Generic;
using System.Linq;

namespace NorroTec.Model
{
	public class RefusalReason : FenbebexLookupResponse
	{
		public RefusalReason()
		{
        }

        public RefusalReason(RpcResult pieces) : base(pieces)
        {
        }

        public RefusalReason(int ien, string name) : base(ien, name)
        {

        }

		public static List<RefusalReason> FromResults(IEnumerable<RpcResult> results) {
			return results.Select(x => new RefusalReason(x)).ToList();
		}
	}
}
