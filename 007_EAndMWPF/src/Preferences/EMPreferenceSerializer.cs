/*
 * Turns column preferences into caret-delimited lines and back, one line per column. The fields
 * are written and read in the same order: identifier, index, hidden flag, sort code and sort
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using EAndMWPF.Util;

namespace EAndMWPF.Preferences
    {
    /// <summary>
    /// Actual serialization/deserialization of preferences lives here.
    /// </summary>
    public class EMPreferenceSerializer : IPreferenceSerializer
        {
        public List<ColumnPreference> Deserialize(IEnumerable<string> definitions)
            {
            var preferences = definitions.Select(_fromRpmsString);
            return preferences.ToList();
            }

        public string[] Serialize(IEnumerable<ColumnPreference> preferences)
            {
            var definitions = preferences.Select(_toRpmsString);
            return definitions.ToArray();
            }

        private ColumnPreference _fromRpmsString(string line)
            {
            var pref = new ColumnPreference();

            // Fields are read through P at positions 1 to 5. A field that fails to parse keeps the
            // constructor default, so a non-numeric index stays 0.
            var r = new RpcResult(line);
            pref.ColumnID = r.P(1);

            int index;
            if (int.TryParse(r.P(2), out index))
                pref.Index = index;

            pref.Hidden = r.P(3) == "1";

            // Sort code "2" maps to -1, "1" maps to 1 and anything else maps to 0, and the sort
            // order is read only for sorted columns. For example, "Name^3^1^2^1" gives Index 3,
            // Hidden true, Sort -1 and SortOrder 1.
            pref.Sort = r.P(4) == "2" ? -1 : (r.P(4) == "1" ? 1 : 0);
            int sortOrder;
            if (pref.Sort != 0 && int.TryParse(r.P(5), out sortOrder))
                pref.SortOrder = sortOrder;

            return pref;
            }

        /// <summary>
        /// Mirrors _fromRpmsString, writing a false hidden flag and an unsorted column as empty
        /// pieces. Sort 1 with SortOrder 2 at index 0 gives "ID^0^^1^2", and a shown, unsorted
        /// column gives "ID^0^^^".
        /// </summary>
        private string _toRpmsString(ColumnPreference p)
            {
            var parts = new List<string>
                {
                p.ColumnID,
                p.Index.ToString(),
                p.Hidden ? "1" : "",
                p.Sort == -1 ? "2" : (p.Sort == 1 ? "1" : ""),
                p.Sort == 0 ? "" : p.SortOrder.ToString()
                };
            return string.Join("^", parts);
            }
        }
    }
