/*
 * The parsed BGOVIMM4 GETALL reply: history rows ("I^", "R^"), registry statuses ("D^") and
 * registry errors ("E^"). See HistoricalImmunization for the row layouts.
 */
using System.Collections.Generic;
using NorroTec.Util;

namespace NorroTec.Model
{
    public class ImmunizationHistoryReport
    {
        /// <summary>
        /// Each line goes by its first piece. "I" and "R" lines both become HistoricalImmunization,
        /// which picks the layout itself. "D" and "E" share one layout and go to separate lists.
        /// Lines of any other kind are dropped. Rows keep the reply's order.
        /// </summary>
        public ImmunizationHistoryReport(List<RpcResult> lines)
        {
            foreach (var line in lines)
            {
                switch (line.P(1))
                {
                    case "I":
                    case "R":
                        _immunizations.Add(new HistoricalImmunization(line));
                        break;
                    case "D":
                        RegistryStatuses.Add(new RegistryMessage { RegistryName = line.P(2), Message = line.P(3) });
                        break;
                    case "E":
                        RegistryErrors.Add(new RegistryMessage { RegistryName = line.P(2), Message = line.P(3) });
                        break;
                }
            }
        }

        private readonly List<HistoricalImmunization> _immunizations = new List<HistoricalImmunization>();

        /// <summary>
        /// Exposed as IEnumerable, so callers can read the rows but not add to them through this
        /// property. The two message lists below are exposed as Lists.
        /// </summary>
        public IEnumerable<HistoricalImmunization> Immunizations => _immunizations;
        public List<RegistryMessage> RegistryStatuses { get; } = new List<RegistryMessage>();
        public List<RegistryMessage> RegistryErrors { get; } = new List<RegistryMessage>();
    }
}
