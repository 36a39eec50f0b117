/*
 * Holds the parsed reply of a defaults lookup for one vaccine: the immunization defaults and the
 * contraindications that came with it, each tagged with the vaccine name as its source.
 */
using System.Collections.Generic;
using NorroTec.Util;

namespace NorroTec.Model {
    public class DefaultsLookupResults {

        public DefaultsLookupResults(IEnumerable<RpcResult> results, string vaccineName) {

            // The first result will be our defaults.  The remainder are contraindications.
            foreach (var result in results) {
                // A null Defaults is what marks the first pass, so an empty reply leaves Defaults
                // null and the list empty.
                if (Defaults == null)
                    Defaults = new ImmunizationDefaults(result);
                else 
                    Contraindications.Add(Contraindication.FromDefaultsLookup(vaccineName, result));
            }
        }

        public List<Contraindication> Contraindications { get; } = new List<Contraindication>();

        public ImmunizationDefaults Defaults { get; set; }
    }
}
