/*
 * Turns column preferences into the stored lines and back.
 */
using System.Collections.Generic;

namespace EAndMWPF.Preferences
{
    public interface IPreferenceSerializer
    {
        List<ColumnPreference> Deserialize(IEnumerable<string> definitions);
        string[] Serialize(IEnumerable<ColumnPreference> preferences);
    }
}
