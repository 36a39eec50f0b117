/*
 * Keeps the history grid's column and grouping layout and converts it to and from the string list
 * saved on the server. Loading starts from the default columns, overlays saved columns by UID,
 * collects group lines, then runs revision updaters so older saved layouts pick up later changes.
 * Saving writes the revision, then groups, then columns in order.
 */
using NorroTec.Base;
using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace NorroTec.Model
{
    public class HistoricalColumnSettings : BaseModel
    {
        public List<ColumnConfiguration> ColumnConfigs { get; } = new List<ColumnConfiguration>();
        public List<GroupConfiguration> GroupConfigs { get; } = new List<GroupConfiguration>();
        public int RevisionNumber { get; private set; } = CURRENT_REVISION;

        private const int CURRENT_REVISION = 1;

        /// <summary>
        /// Indexed by the revision being upgraded from: entry 0 turns revision 0 into 1, and
        /// _applyRevisionUpdates runs every entry from RevisionNumber to the end.
        /// </summary>
        private static readonly Action<HistoricalColumnSettings>[] _revisionUpdaters = {
            _updateToRev1,
        };


        public HistoricalColumnSettings()
        {
        }

        /// <summary>
        /// Null input counts as empty, and blank lines such as the leading empty entry from
        /// ToRpmsSerializationStrings are skipped. A column line replaces the default with its UID
        /// or adds a new one, and a bad line is logged and skipped. With no "V:" line the revision
        /// stays at CURRENT_REVISION and no updater runs.
        /// </summary>
        public HistoricalColumnSettings(IEnumerable<string> rpmsResponse)
        {
            var configDict = HistoricalImmunization.BuildDefaultColumnConfigs().ToDictionary(x => x.UID, x => x);

            foreach (var configEntry in rpmsResponse ?? new string[0])
            {
                if (string.IsNullOrWhiteSpace(configEntry))
                    continue;

                try
                {
                    if (configEntry.StartsWith("V:"))
                    {
                        this.RevisionNumber = int.Parse(configEntry.Substring(2));
                    }
                    else if (configEntry.StartsWith("G;"))
                    {
                        this.GroupConfigs.Add(GroupConfiguration.Parse(configEntry));
                    }
                    else
                    {
                        var parsed = ColumnConfiguration.Parse(configEntry);
                        configDict[parsed.UID] = parsed;
                    }
                }
                catch (Exception x)
                {
                    LogService.Error("Error parsing configuration entry: '" + configEntry + "'", x);
                }
            }

            this.ColumnConfigs.AddRange(configDict.Values);
            this._applyRevisionUpdates();
        }

        /// <summary>
        /// Hidden columns sort after visible ones by adding 100, e.g. visible index 5 sorts as 5
        /// and hidden index 2 as 102, which holds while indexes stay below 100.
        /// </summary>
        public ObservableCollection<ColumnConfiguration> ColumnsConfigsOrderedByIndex =>    
            this.ColumnConfigs.OrderBy(x => x.Visible ? x.OrderIndex : 100 + x.OrderIndex).AsObservable();


        public void RequestColumnConfigPresentationOrdering() {
            this.NotifyPropertyChanged("ColumnsConfigsOrderedByIndex");
        }

        public void ResetToDefaults() {
            this.GroupConfigs.Clear();

            var oldColumnDict = ColumnConfigs.ToDictionary(x => x.UID, x => x);

            ColumnConfigs.Clear();

            var defaults = HistoricalImmunization.BuildDefaultColumnConfigs();
            foreach (var newColumn in defaults) {
                // A default with no old match is logged and gets no Associated value, yet it is
                // still added below with the rest.
                if(!oldColumnDict.TryGetValue(newColumn.UID, out var oldColumn)) {
                    LogService.DebugError("Failed to locate match for default in ResetToDefaults: '" + newColumn.ToSerializationString() + "'");
                    continue;
                }

                // Associated moves to the new column and is cleared from the discarded one before
                // ApplyProperties runs.
                newColumn.Associated = oldColumn.Associated;
                oldColumn.Associated = null;
                newColumn.ApplyProperties();
            }

            ColumnConfigs.AddRange(defaults.OrderBy(x => x.OrderIndex));
        }

        public string[] ToRpmsSerializationStrings() {
            var output = new List<string>(GroupConfigs.Count + ColumnConfigs.Count + 3);
            output.Add("");

            // Set the revision number
            output.Add($"V:{this.RevisionNumber}");

            output.AddRange(GroupConfigs.OrderBy(x => x.Index).Select(x => x.ToSerializationString()));
            output.AddRange(ColumnConfigs.OrderBy(x => x.OrderIndex).Select(x => x.ToSerializationString()));

            return output.ToArray();
        }

        /// <summary>
        /// Shows the column with UID 25 outside debug mode, with the ProviderName header and the
        /// OrderIndex of the UID 12 column, or the column count if that column is absent. A missing
        /// UID 25 throws, which _applyRevisionUpdates catches.
        /// </summary>
        private static void _updateToRev1(HistoricalColumnSettings s) {
            var provider = s.ColumnConfigs.FirstOrDefault(x => x.UID == 25);
            if (provider == null)
                throw new InvalidOperationException($"Could not locate a configuration for the {nameof(HistoricalImmunization.ProviderName)} field (UID {25})");

            var propertyInfo = typeof(HistoricalImmunization).GetMember(nameof(HistoricalImmunization.ProviderName))[0];
            var attribute = propertyInfo.GetAttribute<HistoricalColumnAttribute>(false);

            // Make ProviderName appear, too... 
            provider.DebugOnly = false;
            provider.Visible = true;
            provider.Header = attribute.HeaderText;

            var NameConfig = s.ColumnConfigs.FirstOrDefault(x => x.UID == 12);
            provider.OrderIndex = NameConfig?.OrderIndex ?? s.ColumnConfigs.Count;
        }


        /// <summary>
        /// RevisionNumber rises only after each updater succeeds, so a failure is logged, stops
        /// later updaters and leaves the last revision reached; e.g. revision 0 runs _updateToRev1
        /// and ends at 1.
        /// </summary>
        private void _applyRevisionUpdates() {
            var oldRev = this.RevisionNumber;
            try {
                for(; oldRev < _revisionUpdaters.Length; oldRev++) {
                    LogService.Info($"Updating column configuration from revision '{oldRev}' to revision '{oldRev+1}'", "Imm. Grid Config Update");
                    _revisionUpdaters[oldRev].Invoke(this);

                    this.RevisionNumber = oldRev + 1;
                }
            }
            catch(Exception ex) {
                LogService.Error(ex, $"Error applying update logic for revision '{oldRev + 1}'. Aborting column configuration update sequence.");
            }
        }

    }
}
