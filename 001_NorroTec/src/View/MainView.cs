/*
 * Builds the historical immunizations grid's columns, sorts and groupings from the view model's
 * HistoricalConfiguration, and writes the user's later changes back to that configuration. The
 * build runs only after two things have both happened: the grid raises Loaded, which sets
 * _historyGridLoaded, and a MainViewModel becomes the DataContext. _columnSettingsApplied stops
 * repeat builds until the DataContext changes or the view model raises ColumnConfigurationReset. A
 * second Loaded handler finds the grid's group panel, retrying until it exists, then hooks the
 * drag-drop handlers and watches the group collection. Reorder, sort and group events copy the
 * grid state into the configuration objects and call SaveHistoricalColumnSettings.
 */
using NorroTec.Converters;
using NorroTec.Model;
using NorroTec.Util;
using NorroTec.ViewModel;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using Telerik.Windows.DragDrop;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;

namespace NorroTec.View
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl, IDisposable
    {
        #region Constants

        /// <summary>
        /// The panel lookup is retried while the count is 60 or less, so at most 61 retries at 500
        /// ms each, about 30 seconds, run before the error is logged.
        /// </summary>
        private const int LOAD_EVENT_DEFERRAL_MAX = 60;
        private const int LOAD_EVENT_DEFERRAL_INTERVAL = 500;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Static, so one converter instance serves every view; each view builds its own binding
        /// from it.
        /// </summary>
        private static readonly OutsideRegistryIndicatorConverter _outsideRegisterConverter = new OutsideRegistryIndicatorConverter();

        /// <summary>
        /// Binds the fixed indicator column to the row's Registry value through the converter.
        /// </summary>
        private readonly Binding _outsideRegistryBinding = new Binding("Registry") { Converter = _outsideRegisterConverter };
        private bool _columnSettingsApplied;
        /// <summary>
        /// The collection behind the group panel's ItemsControl; it stays null until
        /// _rgvHistorical_Loaded finds the panel.
        /// </summary>
        private GroupDescriptorCollection _groupDescriptors;
        private bool _historyGridLoaded;
        private int _loadEventDeferralCount;
        private MainViewModel _vm;

        #endregion Fields

        #region Constructors

        public MainView()
        {
            InitializeComponent();
            // The grid now has two Loaded handlers, this one and rgvHistorical_Loaded wired in
            // XAML, and both run on each Loaded.
            rgvHistorical.Loaded += _rgvHistorical_Loaded;
            DataContextChanged += _mainView_DataContextChanged;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Removes the two drag-drop handlers and the grouping handler that _rgvHistorical_Loaded
        /// added.
        /// </summary>
        public void Dispose()
        {
            DragDropManager.RemovePreviewDragEnterHandler(rgvHistorical, _dragStarted);
            DragDropManager.RemoveDragDropCompletedHandler(rgvHistorical, _dropCompleted);
            if (_groupDescriptors != null) _groupDescriptors.CollectionChanged -= _groupingsChanged;
        }

        private void _groupingsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The group panel stays visible only while at least one grouping exists.
            rgvHistorical.ShowGroupPanel = _groupDescriptors.Count > 0;
            // rgvHistorical_Grouped rebuilds the group configs itself only for Sort actions, so
            // added and removed groupings reach GroupConfigs through this handler.
            _resetConfiguredGroupings();
        }

        #endregion Methods

        /// <summary>
        /// Tracks how many times _rgvHistorical_Loaded has been called before
        /// elements of the XAML layout have been fully initialized. When the event has
        /// been called more than LOAD_EVENT_DEFERRAL_MAX times, we print a warning
        /// in the log and terminate further attempts to wire in our custom drag-drop handling.
        /// </summary>

        /// <summary>_dragStarted and _dropCompleted are necessary to prevent some unexpected drag-drop
        /// behavior in MainGrid. By default, during a mouse down event, a check is
        /// made to see if the drag originated from a GridViewSortHeader or a DropDownButton
        /// for filtering options, and it disables drag functionality if the mouse didn't
        /// go down on a header or a filter I think. By wiring events around the drag
        /// initiate and drop events and manually displaying the header panel, we're
        /// kinda forcing a drag-drop ...thingy to take place that was otherwise being
        /// prevented by the type of the source or target.
        /// THIS IS A WORKAROUND FOR A BUG IN RADGRIDVIEW</summary>
        private void _dragStarted(object sender, DragEventArgs e)
        {
            rgvHistorical.ShowGroupPanel = true;
        }

        private void _dropCompleted(object sender, DragDropCompletedEventArgs e)
        {
            // Puts back the visibility rule from _groupingsChanged after the forced display in
            // _dragStarted.
            rgvHistorical.ShowGroupPanel = _groupDescriptors.Count > 0;
        }

        #region View Construction

        /// <summary>_initializeColumnSettings clears columns in the rgvHistorical and repopulates it by the configured ColumnConfigurations</summary>

        // ReSharper disable once CognitiveComplexity
        private void _initializeColumnSettings()
        {
            // Both rgvHistorical_Loaded and the DataContext handler call this, so whichever of
            // them runs second does the build.
            if (_columnSettingsApplied || !_historyGridLoaded || _vm == null)
            {
                return;
            }
            try
            {
                var columnConfigs = _vm.HistoricalConfiguration.ColumnConfigs;
                var outputColumns = rgvHistorical.Columns;

                var propsByName = typeof(HistoricalImmunization).GetProperties(BindingFlags.Instance | BindingFlags.Public).ToDictionary(x => x.Name, x => x);
                var propsByUid = HistoricalImmunization.UidToProperty;
                var columnsByUid = new Dictionary<int, GridViewDataColumn>();
                // Copied before the clears below, which empty the stored group list.
                var groupConfigs = _vm.HistoricalConfiguration.GroupConfigs.OrderBy(x => x.Index).ToList();

                // Clearing first keeps a rebuild from stacking new columns and groups on top of
                // the old ones.
                outputColumns.Clear();
                rgvHistorical.GroupDescriptors.Clear();

                // Starts at 1 because display index 0 belongs to the indicator column.
                int dx = 1;
                var indicatorHeader = new TextBlock
                {
                    Text = "  ",
                    FontSize = 4,
                    ToolTip = "Indicates if the immunization only exists in an outside registry",
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                };
                var column = new GridViewDataColumn
                {
                    DataMemberBinding = _outsideRegistryBinding,
                    DisplayIndex = 0,
                    Header = indicatorHeader,
                    IsResizable = false,
                    IsReorderable = false,
                    IsReadOnly = true,
                    IsFilterable = false,
                    IsSearchable = false,
                    IsSortable = false,
                    IsGroupable = false,
                    IsAutoGenerated = false
                };
                outputColumns.Add(column);
                // Pins the indicator column at the left edge; it also cannot be moved, sorted or
                // grouped.
                rgvHistorical.FrozenColumnCount = 1;

                // Saved OrderIndex values may have gaps: configs with 2, 5 and 9 become display
                // indexes 1, 2 and 3 in that order.
                foreach (var cfg in columnConfigs.OrderBy(x => x.OrderIndex))
                {
                    // Check to see if columns were definitely added as HistoricalColumns.
                    // An improved version would also check if there are config properties
                    // that aren't present in the list of columns configs that are currently
                    // configured (meaning they were added and weren't there when the user's settings
                    // were stored), but at this point that would yield very little benefit.
                    if (!propsByUid.ContainsKey(cfg.UID))
                    {
                        LogService.DebugError("Could not find matched property for ColumnConfiguration: '" + cfg.ToSerializationString() + "'");
                        continue;
                    }

                    // The Tag cast in the grouping loop below expects each column's Tag to hold
                    // its ColumnConfiguration by then.
                    var col = new GridViewDataColumn();
                    cfg.Associated = col;
                    cfg.ApplyProperties();

                    // We keep track of the display indexes manually, because
                    // it's possible that GridViewDataColumn gets creative with
                    // its column indexes at some point...
                    col.DisplayIndex = dx++;

                    outputColumns.Add(col);
                    // A repeated UID makes Add throw; the catch below then shows the error and
                    // later steps are skipped.
                    columnsByUid.Add(cfg.UID, col);
                }

                rgvHistorical.SortDescriptors.Clear();
                // SortDirection 0 means unsorted and -1 descending; any other value sorts
                // ascending. Sort priority follows the list order of ColumnConfigs, not
                // OrderIndex.
                foreach (var cfg in columnConfigs.Where(x => x.SortDirection != 0))
                {
                    // A config skipped above has no entry here, so it is not sorted.
                    if (!columnsByUid.TryGetValue(cfg.UID, out var col)) continue;
                    var sort = new ColumnSortDescriptor
                    {
                        Column = col,
                        SortDirection = cfg.SortDirection == -1 ? ListSortDirection.Descending : ListSortDirection.Ascending
                    };
                    rgvHistorical.SortDescriptors.Add(sort);
                }

                foreach (var cfg in groupConfigs)
                {
                    var group = new ColumnGroupDescriptor();
                    // ColumnUID may hold a SortMemberPathUID, because _resetConfiguredGroupings
                    // stores that value when it is set, so the group attaches to that property's
                    // column.
                    if (!columnsByUid.TryGetValue(cfg.ColumnUID, out var col)) continue;
                    var colCfg = (ColumnConfiguration)col.Tag;

                    group.Column = col;
                    // A Direction of 0 gives ascending here.
                    group.SortDirection = cfg.Direction < 0 ? ListSortDirection.Descending : ListSortDirection.Ascending;
                    // The group chip shows the header text of the sort-member property when one is
                    // set, otherwise the column's own header.
                    group.DisplayContent = colCfg.SortMemberPathUID >= 0
                      ? propsByUid[colCfg.SortMemberPathUID].GetCustomAttribute<HistoricalColumnAttribute>().HeaderText
                      : colCfg.Header;
                    rgvHistorical.GroupDescriptors.Add(group);
                }

                rgvHistorical.ShowGroupPanel = rgvHistorical.GroupDescriptors.Count > 0;
            }
            catch (Exception e)
            {
                MessageService.ErrorMessage(e, "Error applying Immunizations column preferences");
            }


            // Set even after a failure, so the grid is not rebuilt on each later trigger, and
            // rgvHistorical_Sorted starts recording from this point.
            _columnSettingsApplied = true;
        }

        /// <summary>Called when a new MainViewModel is binded to this View</summary>
        private void _mainView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // remove the old ColumnConfigurationReset triggering reload
            if (e.OldValue is MainViewModel oldViewModel) oldViewModel.ColumnConfigurationReset -= _vm_ColumnConfigurationReset;

            // A DataContext that is not a MainViewModel leaves _vm null, and the build below then
            // returns at once.
            _vm = e.NewValue as MainViewModel;
            if (_vm != null) _vm.ColumnConfigurationReset += _vm_ColumnConfigurationReset;
            // Clearing the flag forces a full rebuild for the new view model.
            _columnSettingsApplied = false;
            _initializeColumnSettings();
        }

        #endregion

        #region Column Ordering

        /// <summary>Sets the ColumnConfiguration objects associated to the currently rendered columns in rgvHistorical
        /// to the order that the user specified through drag and drop</summary>

        // ReSharper disable once CognitiveComplexity
        private void _resetConfiguredColumnOrder()
        {
            if (_vm == null)
            {
                return;
            }
            // Each column is matched to its config by UniqueName through the property-to-UID map;
            // a column with no matching property is logged and skipped.
            var propsToUids = HistoricalImmunization.PropertyToUid;
            var uidsToConfigs = _vm.HistoricalConfiguration.ColumnConfigs.ToDictionary(x => x.UID, x => x);

            foreach (var column in rgvHistorical.Columns)
            {
                if (!propsToUids.TryGetValue(column.UniqueName, out int uid))
                {
                    LogService.DebugError("Couldn't find property matching column: '" + column.UniqueName + "'");
                    continue;
                }
                var cfg = uidsToConfigs[uid];
                // Display indexes are stored as they are; _initializeColumnSettings sorts them and
                // numbers them again from 1.
                cfg.OrderIndex = column.DisplayIndex;
            }
        }

        #endregion Column Ordering

        #region Column Grouping

        /// <summary>Sets the ColumnConfiguration objects associated to the currently rendered
        /// row groups in rgvHistorical to match the order that the user specified
        /// through drag and drop</summary>
        private void _resetConfiguredGroupings()
        {
            if (_vm == null)
            {
                return;
            }
            var configs = _vm.HistoricalConfiguration.GroupConfigs;
            // Cleared before the early return, so removing the last grouping also empties the
            // stored list.
            configs.Clear();
            if (rgvHistorical.GroupDescriptors.Count == 0)
            {
                return;
            }

            var propsByUid = HistoricalImmunization.UidToProperty;
            // Reverses the UID-to-property map so a property name gives its UID.
            var uidMap = propsByUid.ToDictionary(x => x.Value.Name, x => x.Key);

            int newIndex = 0;
            foreach (var groupBase in rgvHistorical.GroupDescriptors)
            {
                var group = (GroupDescriptorBase)groupBase;
                string memberName = null;
                // Column groups are identified by the column's UniqueName and plain descriptors by
                // their Member name.
                if (group is ColumnGroupDescriptor colGroup) memberName = colGroup.Column.UniqueName;
                else if (group is GroupDescriptor grp) memberName = grp.Member;

                if (!uidMap.TryGetValue(memberName, out int uid))
                {
                    LogService.DebugError("Could not locate UID for member: '" + memberName + "'");
                    continue;
                }
                var attr = propsByUid[uid].GetAttribute<HistoricalColumnAttribute>();
                // A property with a SortMemberPathUID is saved under that UID instead of its own.
                if (attr.SortMemberPathUID >= 0) uid = attr.SortMemberPathUID;

                // Index follows the position in GroupDescriptors: grouping by A descending and
                // then by B gives {A, -1, 0} and {B, 1, 1}.
                configs.Add(new GroupConfiguration
                {
                    ColumnUID = uid,
                    Direction = group.SortDirection == ListSortDirection.Descending ? -1 : group.SortDirection == ListSortDirection.Ascending ? 1 : 0,
                    Index = newIndex++
                });
            }
        }

        #endregion Column Grouping

        private void _rgvHistorical_Loaded(object sender, RoutedEventArgs e)
        {
            GridViewGroupPanel groupPanel;
            // The group panel is part of the grid's template, so it may not exist yet when Loaded
            // fires.
            if ((groupPanel = rgvHistorical.FindChildren<GridViewGroupPanel>(true).FirstOrDefault()) == null)
            {
                if (_loadEventDeferralCount > LOAD_EVENT_DEFERRAL_MAX)
                {
                    LogService.Error("_groupPanel does not exist in RadGridView rgvHistorical", "Cannot initialize Immunization drag/drop handlers");
                }
                else
                {
                    LogService.Debug("_rgvHistorical_Loaded was called before the child elements of rgvHistorical were initialized. Attempting to delay execution until loading is complete.");
                    _loadEventDeferralCount++;
                    // The wait runs on a pool thread so the UI thread is not blocked.
                    // Dispatcher.Invoke brings the retry back to the UI thread, which owns the
                    // visual tree; the null arguments are never read.
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        Thread.Sleep(LOAD_EVENT_DEFERRAL_INTERVAL);
                        Dispatcher.Invoke(() =>
                        {
                            _rgvHistorical_Loaded(null, null);
                        });
                    });
                }
                return;
            }

            // These must be hooked before any drag, because _dropCompleted reads
            // _groupDescriptors.
            DragDropManager.RemovePreviewDragEnterHandler(rgvHistorical, _dragStarted);
            DragDropManager.RemoveDragDropCompletedHandler(rgvHistorical, _dropCompleted);
            DragDropManager.AddPreviewDragEnterHandler(rgvHistorical, _dragStarted);
            DragDropManager.AddDragDropCompletedHandler(rgvHistorical, _dropCompleted);

            var tb = groupPanel.FindChildren<TextBlock>(true).First();
            var stacked = groupPanel.FindChildOfType<ItemsControl>();

            // Watching the panel's own items collection makes _groupingsChanged run on every
            // grouping add or remove.
            if (_groupDescriptors != null) _groupDescriptors.CollectionChanged -= _groupingsChanged;
            _groupDescriptors = stacked.ItemsSource as GroupDescriptorCollection;
            _groupDescriptors.CollectionChanged += _groupingsChanged;

            rgvHistorical.FilterDescriptors.Clear();
        }

        private void _vm_ColumnConfigurationReset(object sender, EventArgs e)
        {
            // Forces _initializeColumnSettings to rebuild from the reset configuration instead of
            // returning at its guard.
            _columnSettingsApplied = false;
            _initializeColumnSettings();
        }

        #region Event Delegates - XAML-wired

        private void GridViewRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _vm?.ActivateSelectedItem();
        }

        private void GridViewRow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Selects the row under the mouse on any button, so the context menu acts on it.
            rgvHistorical.SelectedItem = ((FrameworkElement)sender).DataContext;
        }

        private void rgvHistorical_ColumnReordered(object sender, GridViewColumnEventArgs e)
        {
            // Copies the new display order into the configs before saving, so the saved settings
            // hold the order just made.
            _resetConfiguredColumnOrder();
            _vm?.SaveHistoricalColumnSettings();
        }

        private void rgvHistorical_Grouped(object sender, GridViewGroupedEventArgs e)
        {
            // Only Sort actions are rebuilt here; adds and removes already reached GroupConfigs
            // through _groupingsChanged.
            if (e.Action == GroupingEventAction.Sort)
            {
                _resetConfiguredGroupings();
            }
            _vm?.SaveHistoricalColumnSettings();
        }

        private void rgvHistorical_Loaded(object sender, RoutedEventArgs e)
        {
            _historyGridLoaded = true;
            _initializeColumnSettings();
        }

        // ReSharper disable once RedundantEventHandler
        private void rgvHistorical_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A right-click anywhere in the grid clears the current selection.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                rgvHistorical.SelectedItem = null;
            }
        }

        private void rgvHistorical_Sorted(object sender, GridViewSortedEventArgs e)
        {
            if (!_columnSettingsApplied || _vm == null) return;
            // Every direction is reset to 0 first, so a column whose sort was removed is saved as
            // unsorted.
            foreach (var cfg in _vm.HistoricalConfiguration.ColumnConfigs) cfg.SortDirection = 0;
            foreach (var sortBase in rgvHistorical.SortDescriptors)
            {
                // Skips descriptors that are not column sorts or whose column carries no
                // ColumnConfiguration.
                if (!(sortBase is ColumnSortDescriptor colSort && colSort.Column.Tag is ColumnConfiguration colCfg))
                {
                    continue;
                }
                colCfg.SortDirection = sortBase.SortDirection == ListSortDirection.Ascending ? 1 : -1;
            }

            _vm?.SaveHistoricalColumnSettings();
        }

        private void DataGridRow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focuses the grid and selects the row on any mouse button, before the DataGrid
            // handles the press itself.
            dgContraindications.Focus();
            var item = ((DataGridRow)sender).Item;
            dgContraindications.SelectedItem = item;
        }

        private void dgContraindications_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Tunnelling preview events reach the grid before the row, so on a right-click over a
            // row the selection is cleared and then set to that row by
            // DataGridRow_PreviewMouseDown; over empty space it stays cleared.
            if (e.RightButton == MouseButtonState.Pressed)
                dgContraindications.SelectedItem = null;
        }

        #endregion Event Delegates - XAML-wired
    }
}
