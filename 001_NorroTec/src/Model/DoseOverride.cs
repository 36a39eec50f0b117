/*
 * Lookup item for a dose override, adding nothing beyond the FenbebexLookupResponse constructors it
 * passes through.
 */
using NorroTec.Base;
using NorroTec.Util;

namespace NorroTec.Model
{
	public class DoseOverride : FenbebexLookupResponse
	{
        public DoseOverride()
        {
        }

        public DoseOverride(RpcResult pieces) : base(pieces)
		{
        }

        public DoseOverride(int ien, string name) : base(ien, name)
        {
        }
    }
}
