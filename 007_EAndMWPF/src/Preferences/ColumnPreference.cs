/*
 * Holds one grid column's saved layout: identifier, title, position, visibility, sort direction
 * and sort priority, plus group number and width. EMPreferenceSerializer creates it with the
 * parameterless constructor and then fills it through the property setters.
 */
using System.Diagnostics;

namespace EAndMWPF.Preferences
    {
    /// <summary>
    /// Column preference. Used for serilization to/from the database.
    /// </summary>
    [DebuggerDisplay("{DisplayName} ({ColumnID}) Hidden: {Hidden}, Sort: {Sort}, SortOrder: {SortOrder}")]
    public class ColumnPreference
        {
        /// <summary>
        /// Leaves every number at 0 and Hidden false, meaning position 0, shown and unsorted.
        /// EMPreferenceSerializer relies on these defaults and only overwrites the fields it can
        /// parse.
        /// </summary>
        public ColumnPreference()
            {

            }

        /// <summary>
        /// Sort direction and sort order default to 0, so a column built without them is unsorted,
        /// and GroupNumber, Hidden and Width keep their defaults.
        /// </summary>
        public ColumnPreference(string id, string displayName, int index, int sortOrder = 0, int sortDirection = 0)
            {
            ColumnID = id;
            DisplayName = displayName;
            Index = index;
            SortOrder = sortOrder;
            Sort = sortDirection;
            }

        /// <summary>
        /// Column unique identifier (UniqueName property of Telerik column).
        /// </summary>
        public string ColumnID { get; set; }

        /// <summary>
        /// Displayed column name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Group number when using column groups.
        /// </summary>
        public int GroupNumber { get; set; }

        /// <summary>
        /// Whether or not the column is hidden.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Column order/index
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Sort direciton (-1 decending, 0 no sort, 1 ascending)
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// What order to perform the sort in; lower numbers first.
        /// </summary>
        public int SortOrder { get; set; }

        /// <summary>
        /// EMPreferenceSerializer neither writes nor reads Width or GroupNumber, so both come back
        /// as 0 after a save and load.
        /// </summary>
        public int Width { get; set; }
        }
    }
