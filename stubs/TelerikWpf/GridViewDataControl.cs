/*
 * Stand-in for Telerik UI for WPF's grid base (Telerik.Windows.Controls.GridView.GridViewDataControl):
 * an ItemsControl holding the grid's columns, sort, group and filter descriptors and selected item,
 * making a GridViewRow for each item
 * and styling it with RowStyle or AlternateRowStyle. Each column's SortingState follows the sort
 * descriptors. The grid's own user actions (row selection, header sort, column drag) are not drawn
 * here, so SelectionChanging, Sorted, ColumnReordered and Grouped are raised by nothing in the stand-in.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewDataControl : ItemsControl
    {
        public GridViewDataControl()
        {
            SortDescriptors.CollectionChanged += _sortDescriptorsChanged;
        }

        public bool AutoGenerateColumns { get; set; } = true;

        public ObservableCollection<GridViewColumn> Columns { get; } = new ObservableCollection<GridViewColumn>();

        public SortDescriptorCollection SortDescriptors { get; } = new SortDescriptorCollection();
        public GroupDescriptorCollection GroupDescriptors { get; } = new GroupDescriptorCollection();
        public ObservableCollection<object> FilterDescriptors { get; } = new ObservableCollection<object>();
        public int FrozenColumnCount { get; set; }
        public bool ShowGroupPanel { get; set; }
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object),
            typeof(GridViewDataControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object SelectedItem
        {
            set => SetValue(SelectedItemProperty, value);
        }

        public Style RowStyle { get; set; }

        public Style AlternateRowStyle { get; set; }

        public event EventHandler<SelectionChangingEventArgs> SelectionChanging;

        public event EventHandler<GridViewSortedEventArgs> Sorted;

        public event EventHandler<GridViewColumnEventArgs> ColumnReordered;
        public event EventHandler<GridViewGroupedEventArgs> Grouped;

        protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is GridViewRow;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var row = (GridViewRow)element;
            row.DataContext = item;
            var style = AlternateRowStyle != null && Items.IndexOf(item) % 2 == 1 ? AlternateRowStyle : RowStyle;
            if (style != null) row.Style = style;
        }

        private void _sortDescriptorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var column in Columns)
            {
                var sort = SortDescriptors.OfType<ColumnSortDescriptor>().FirstOrDefault(x => x.Column == column);
                column.SortingState = sort == null ? SortingState.None
                    : sort.SortDirection == ListSortDirection.Ascending ? SortingState.Ascending : SortingState.Descending;
            }
        }
    }
}
