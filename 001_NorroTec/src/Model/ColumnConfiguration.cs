/*
 * Describes one column of the immunization history grid and moves it between three forms: defaults
 * read from HistoricalColumnAttribute on HistoricalImmunization's properties, a
 * semicolon-separated text line, and a live Telerik GridViewDataColumn.
 * BuildDefaultsHistoricalImmunizations or Parse creates instances. Associated must be set before
 * ApplyProperties copies the header, widths, sorting, grouping and bindings onto the grid column.
 * ToSerializationString writes the same twelve fields in the order Parse reads them.
 */
using System;
using NorroTec.Base;
using RENSAVIO.Common.Debugging;
using RENSAVIO.Common.Extensions;
using Telerik.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Data;
using System.Text;

namespace NorroTec.Model
{
    public class ColumnConfiguration : BaseModel
    {
        public ColumnConfiguration()
        { 

        }

        /// <summary>
        /// Debug-only columns start hidden; every other column starts visible.
        /// </summary>
        public ColumnConfiguration(HistoricalColumnAttribute hc)
        {
            UID = hc.UID;
            Header = hc.HeaderText;
            OrderIndex = hc.DefaultOrderIndex;
            IsMandatory = hc.Mandatory;
            Visible = !hc.VisibleOnlyIfDebug;
            DebugOnly = hc.VisibleOnlyIfDebug;
            Width = hc.DefaultWidth;
            MinWidth = hc.MinWidth;
            SortMemberPathUID = hc.SortMemberPathUID;
            FormatString = hc.FormatString;
            SortDirection = hc.SortDirection;
            SortIndex = hc.SortIndex;
        }
        /// <summary>
        /// Grid column this configuration drives; ApplyProperties does nothing while it is null.
        /// </summary>
        public GridViewDataColumn Associated { get; set; }

        /// <summary>
        /// Mandatory columns can never be hidden, and debug-only columns can be hidden only during
        /// a debug session. Example: IsMandatory false and DebugOnly true outside a debug session
        /// gives false.
        /// </summary>
        public bool CanHide => !IsMandatory && (!DebugOnly || DebugUtil.IsDebugSession);

        public bool DebugOnly { get; set; }

        public string FormatString { get; set; }

        public string Header { get; set; }

        public bool IsMandatory { get; set; }

        public int MinWidth { get; set; }

        public int OrderIndex { get; set; }

        public int SortDirection { get; set; }

        public int SortIndex { get; set; }

        /// <summary>
        /// UID of the HistoricalImmunization property used for sorting and grouping;
        /// ApplyProperties treats a negative value as none.
        /// </summary>
        public int SortMemberPathUID { get; set; }
        public int UID { get; set; }

        private bool _visible;
        public bool Visible
        {
            get => _visible;
            // The change notification is what shows or hides the grid column, because
            // ApplyProperties binds the column's IsVisible to this property.
            set
            {
                _visible = value;
                NotifyPropertyChanged(nameof(Visible));
            }
        }

        public int Width { get; set; }

        public static List<ColumnConfiguration> BuildDefaultsHistoricalImmunizations()
        {
            // Only public instance properties carrying HistoricalColumnAttribute become columns,
            // sorted by DefaultOrderIndex.
            var attributes = typeof(HistoricalImmunization)
                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Select(x => x.GetCustomAttribute<HistoricalColumnAttribute>())
                .Where(x => x != null)
                .OrderBy(x => x.DefaultOrderIndex)
                .ToArray();

            return attributes.Select(x => new ColumnConfiguration(x)).ToList();
        }


        public static ColumnConfiguration Parse(string line)
        {
            // A valid line has exactly 11 semicolons, which gives 12 fields, and must not start
            // with "G;". Example: "3;Vaccine;2;0;1;0;120;40;0;-1;-1;" splits into 12 fields with
            // an empty FormatString. Non-numeric text in a numeric field makes int.Parse throw
            // FormatException rather than the ArgumentException below.
            if (!string.IsNullOrWhiteSpace(line) && !line.StartsWith("G;") && line.Count(x => x == ';') == 11)
            {
                var s = line.Split(';');
                var d = new ColumnConfiguration()
                {
                    UID = int.Parse(s[0]),
                    Header = s[1],
                    OrderIndex = int.Parse(s[2]),
                    IsMandatory = s[3] == "1",
                    Visible = s[4] == "1",
                    DebugOnly = s[5] == "1",
                    Width = int.Parse(s[6]),
                    MinWidth = int.Parse(s[7]),
                    SortDirection = int.Parse(s[8]),
                    SortIndex = int.Parse(s[9]),
                    SortMemberPathUID = int.Parse(s[10]),
                    FormatString = s[11],
                };
                // A debug-only column saved as visible is still shown only during a debug session.
                if (d.DebugOnly)
                    d.Visible = d.Visible && DebugUtil.IsDebugSession;
                return d;
            }
            else
            {
                throw new ArgumentException($"Invalid ColumnConfiguration definition: '{line}'");
            }
        }

        public void ApplyProperties()
        {
            if (Associated == null)
                return;
            // Tag points back to this configuration, so code holding the grid column can reach it.
            Associated.Tag = this;
            var fieldMap = HistoricalImmunization.UidToProperty;
            var d = Associated;
            d.IsReadOnly = true;
            d.Header = Header;
            d.DataFormatString = FormatString;
            // A MinWidth of 0 or less falls back to 5.
            d.MinWidth = MinWidth > 0 ? MinWidth : 5;
            // A Width of 0 or less (the default -1) leaves the grid its own width.
            if (Width > 0)
                d.Width = new GridViewLength(Width);
            // Sorting and grouping share one member path; with a negative SortMemberPathUID both
            // are null and no group header format is set.
            d.SortMemberPath = SortMemberPathUID >= 0 ? fieldMap[SortMemberPathUID].Name : null;
            d.GroupMemberPath = d.SortMemberPath;
            if (d.GroupMemberPath != null)
                d.GroupHeaderFormatString = fieldMap[SortMemberPathUID].GetAttribute<HistoricalColumnAttribute>().FormatString;
            
            BindingOperations.ClearBinding(Associated, GridViewColumn.IsVisibleProperty);
            // Binding IsVisible to Visible means later changes to Visible show or hide the column
            // without another ApplyProperties call.
            d.SetBinding(GridViewColumn.IsVisibleProperty, new Binding(nameof(Visible)) { Source = this });
            
            // Cells read the property mapped from UID in one-way mode, so edits never flow from
            // the grid back into the data item.
            d.DataMemberBinding = new Binding(fieldMap[UID].Name)
            {
                Mode = BindingMode.OneWay,
                NotifyOnTargetUpdated = true,
            };


        }

        /// <summary>
        /// The field order and the 1/0 flags match the indexes Parse reads. Only Header passes
        /// through _clean, so "Dose;Site" is written as "Dose|Site" and keeps the semicolon count
        /// at 11.
        /// </summary>
        public string ToSerializationString()
        {
            var b = new StringBuilder(100);
            b.Append(UID);
            b.Append(';');
            b.Append(_clean(Header));
            b.Append(';');
            b.Append(OrderIndex);
            b.Append(';');
            b.Append(IsMandatory ? '1' : '0');
            b.Append(';');
            b.Append(Visible ? '1' : '0');
            b.Append(';');
            b.Append(DebugOnly ? '1' : '0');
            b.Append(';');
            b.Append(Width);
            b.Append(';');
            b.Append(MinWidth);
            b.Append(';');
            b.Append(SortDirection);
            b.Append(';');
            b.Append(SortIndex);
            b.Append(';');
            b.Append(SortMemberPathUID);
            b.Append(';');
            b.Append(FormatString);
            return b.ToString();
        }

        /// <summary>
        /// Null becomes an empty string, so a missing header still yields an empty field.
        /// </summary>
        private static string _clean(string text)
        {
            return text?.Replace(';', '|') ?? "";
        }
    }
}
