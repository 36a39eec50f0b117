/*
 * A person of the user file (provider, documenting person, case manager): IEN and name.
 */
using System.Collections.Generic;
using System.Linq;
using NorroTec.Base;
using NorroTec.Util;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.VueCentric;

namespace NorroTec.Model
{
    public class Provider : FenbebexLookupResponse
    {
        public Provider(RpcResult pieces) : base(pieces)
        {
        }

        /// <summary>
        /// Takes the IEN as text and passes it through ToIntDef with 0 as the default.
        /// </summary>
        public Provider(string ien, string name) : base(ien.ToIntDef(0), name)
        {
        }

        public Provider(int ien, string name) : base(ien, name)
        {
        }

        /// <summary>
        /// Builds the signed-in user as a Provider from Context.User's handle and name.
        /// </summary>
        public static Provider Current() => new Provider(Context.User.Handle, Context.User.Name);

        /// <summary>
        /// Makes one Provider per result, in order; unlike VaccineSearchResult.FromResults, it
        /// skips no blank lines.
        /// </summary>
        public static List<Provider> FromResults(IEnumerable<RpcResult> results) => results.Select(x => new Provider(x)).ToList();
    }
}
