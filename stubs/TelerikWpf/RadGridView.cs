/*
 * Stand-in for Telerik UI for WPF: the data grid, on WPF's Selector: columns, sort, group and filter descriptors, row styles and the grid events the suite handles.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadGridView : Selector
    {
        public ObservableCollection<GridViewColumn> Columns { get; } = new ObservableCollection<GridViewColumn>();
        public GroupDescriptorCollection GroupDescriptors { get; } = new GroupDescriptorCollection();
        public ObservableCollection<ColumnSortDescriptor> SortDescriptors { get; } = new ObservableCollection<ColumnSortDescriptor>();
        public ObservableCollection<object> FilterDescriptors { get; } = new ObservableCollection<object>();
        public int FrozenColumnCount { get; set; }
        public bool ShowGroupPanel { get; set; }
        public Style RowStyle { get; set; }
        public Style AlternateRowStyle { get; set; }

        public event EventHandler<GridViewColumnEventArgs> ColumnReordered;
        public event EventHandler<GridViewSortedEventArgs> Sorted;
        public event EventHandler<GridViewGroupedEventArgs> Grouped;
    }
}
