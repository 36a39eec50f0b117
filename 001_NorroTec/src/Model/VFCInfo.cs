/*
 * The site's and patient's eligibility facts: "IsGarralinSite(1/0)^PatientAge^DefaultEligibility".
 */
using NorroTec.Util;
using RENSAVIO.Common.Extensions;

namespace NorroTec.Model
{
    public class VFCInfo
    {
        public VFCInfo(RpcResult result)
        {
            // Only "1" marks the site; the age goes through ToIntDef with 0 as its default.
            IsGarralinSite = result.P(1) == "1";
            PatientAge = result.P(2).ToIntDef(0);
            // Kept as the raw piece.
            DefaultEligibility = result.P(3);
        }

        public bool IsGarralinSite { get; }
        public int PatientAge { get; }
        public string DefaultEligibility { get; }
    }
}
