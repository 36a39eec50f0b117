/*
 * Marks a property of a history record as a grid column and carries its defaults: unique id,
 * header, default position, width limits, sort settings and format string. Header, default order,
 * mandatory and debug-only flags are fixed by the constructor, while the rest can also be set as
 * named arguments.
 */
using System;

namespace NorroTec.Model
{
    [AttributeUsage(AttributeTargets.Property)]
    public class HistoricalColumnAttribute : Attribute
    {
        public int DefaultOrderIndex { get; }
        public int DefaultWidth { get; set; } = -1;
        public string FormatString { get; set; }
        public string HeaderText { get; }
        public bool Mandatory { get; }
        public int MinWidth { get; set; }
        public int SortDirection { get; set; }
        public int SortIndex { get; set; }
        public int SortMemberPathUID { get; set; }
        public int UID { get; set; }
        public bool VisibleOnlyIfDebug { get; }

        /// <summary>
        /// Optional values default to -1 for widths, sort member id and sort index, and to 0 for
        /// sort direction, so a plain attribute with uid, header and order keeps those values.
        /// </summary>
        public HistoricalColumnAttribute(int uid, string headerText, int defaultOrderIndex, bool mandatory = false, bool visibleOnlyIfDebug = false, int defaultWidth = -1, int minwidth = -1,
            int sortMemberPathUID = -1, string formatString = null, int sortDirection = 0, int sortIndex = -1)
        {
            this.UID = uid;
            this.HeaderText = headerText;
            this.DefaultOrderIndex = defaultOrderIndex;
            this.Mandatory = mandatory;
            this.VisibleOnlyIfDebug = visibleOnlyIfDebug;
            this.DefaultWidth = defaultWidth;
            this.MinWidth = minwidth;
            this.SortMemberPathUID = sortMemberPathUID;
            this.FormatString = formatString;   
            this.SortDirection = sortDirection;
            this.SortIndex = sortIndex;
        }
    }
}
