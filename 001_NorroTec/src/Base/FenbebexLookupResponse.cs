/*
 * One entry of a server lookup list, "IEN^Name".
 */
using NorroTec.Util;
using RENSAVIO.Common.Extensions;

namespace NorroTec.Base
{
    public class FenbebexLookupResponse
    {
        public FenbebexLookupResponse()
        {
        }

        /// <summary>
        /// IEN is piece 1 read through ToIntDef with 0 as its default; Name is piece 2 as it
        /// stands.
        /// </summary>
        public FenbebexLookupResponse(RpcResult pieces)
        {
            IEN = pieces.P(1).ToIntDef(0);
            Name = pieces.P(2);
        }

        public FenbebexLookupResponse(int ien, string name)
        {
            IEN = ien;
            Name = name;
        }

        public int IEN { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// A list or combo box that shows this object without a template displays the name.
        /// </summary>
        public override string ToString() => Name;
    }
}
