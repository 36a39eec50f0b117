/*
 * Reads and writes the historical immunization grid's column list through remote procedure calls
 * to the clinical server; the read also passes the current user's handle.
 */
using NorroTec.Model;
using RENSAVIO.Common.VueCentric;

namespace NorroTec.Repository
{
    public class PreferencesRepoRpms : IPreferencesRepo
    {
        /// <summary>
        /// Uses the RPMS RPC BGOVIMM2 GETIMMHP to retrieve the list of column names for historical immunizations
        /// </summary>
        public HistoricalColumnSettings GetHistoricalGridConfig()
        {
            // The list call sends the parameter name, two null arguments and the user handle, and
            // HistoricalColumnSettings is built from the returned lines.
            var result = RpcClient.CallList("BGOVIMM2 GETIMMHP", "FENBEBEX IMM HISTORICAL DISPLAY", null, null, Context.User.Handle);
            return new HistoricalColumnSettings(result);
        }

        /// <summary>
        /// Uses the RPMS RPC BGOVIMM2 IMMHPREF to store the list of column names for historical immunizations
        /// </summary>
        public void SetHistoricalGridConfig(HistoricalColumnSettings value)
        {
            // The settings are serialized to strings and sent as one array argument.
            var rpmsValue = value.ToRpmsSerializationStrings();
            RpcClient.CallString("BGOVIMM2 IMMHPREF", new object[] { rpmsValue });
        }
    }
}
