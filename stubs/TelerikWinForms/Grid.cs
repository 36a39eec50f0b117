/*
 * Stand-in for Telerik UI for WinForms: RadGridView and its template, columns, rows, cells, summary
 * rows, cell elements and events. The grid keeps its own model of columns, rows and cell values,
 * which the code reads and writes, and shows it through a DataGridView: the model is copied into
 * the view after each change (once at the end of a DeferRefresh), and the view's clicks, right
 * clicks and hover are raised as the grid's events with cell elements for the model's cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public enum GridViewAutoSizeColumnsMode { Fill = 1 }
    public enum GridAggregateFunction { Sum }

    public class TableViewDefinition { }

    public class GridViewDataColumn
    {
        internal GridViewColumnCollection Owner;
        internal bool Generated;

        public string Name { get; set; }
        public string HeaderText { get; set; }
        public string FieldName { get; set; }
        public string FormatString { get; set; }
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
        public ContentAlignment HeaderTextAlignment { get; set; } = ContentAlignment.MiddleCenter;
        public Type DataType { get; set; }
        public bool EnableExpressionEditor { get; set; }
        public int Width { get; set; } = 100;
        public int Index => Owner == null ? -1 : Owner.IndexOf(this);
    }

    public class GridViewTextBoxColumn : GridViewDataColumn { }

    public class GridViewColumnCollection : Collection<GridViewDataColumn>
    {
        private readonly Action _changed;

        internal GridViewColumnCollection(Action changed) { _changed = changed; }

        internal GridViewDataColumn this[string name] => this.FirstOrDefault(c => c.Name == name);

        public void AddRange(params GridViewDataColumn[] columns)
        {
            foreach (var c in columns) Add(c);
        }

        protected override void InsertItem(int index, GridViewDataColumn item)
        {
            item.Owner = this;
            base.InsertItem(index, item);
            _changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _changed();
        }
    }

    public class GridViewCellInfo
    {
        private readonly GridViewRowInfo _row;
        private object _value;

        internal GridViewCellInfo(GridViewRowInfo row) { _row = row; }

        public object Value
        {
            get => _value;
            set {
                _value = value;
                _row.Grid?.CellChanged(_row, this);
            }
        }
    }

    public class GridViewCellInfoCollection
    {
        private readonly GridViewRowInfo _row;
        internal readonly List<GridViewCellInfo> Items = new List<GridViewCellInfo>();

        internal GridViewCellInfoCollection(GridViewRowInfo row) { _row = row; }

        public GridViewCellInfo this[int index]
        {
            get {
                while (Items.Count <= index) Items.Add(new GridViewCellInfo(_row));
                return Items[index];
            }
        }

    }

    public class GridViewRowInfo
    {
        internal RadGridView Grid;

        internal GridViewRowInfo(RadGridView grid)
        {
            Grid = grid;
            Cells = new GridViewCellInfoCollection(this);
        }

        public GridViewCellInfoCollection Cells { get; }
        public int Index => Grid == null ? -1 : Grid.Rows.IndexOf(this);

        public bool IsCurrent
        {
            set {
                if (Grid == null) return;
                if (value) Grid.CurrentRow = this;
                else if (Grid.CurrentRow == this) Grid.CurrentRow = null;
            }
        }
    }

    public class GridViewRowCollection : IEnumerable<GridViewRowInfo>
    {
        private readonly RadGridView _grid;
        private readonly List<GridViewRowInfo> _rows = new List<GridViewRowInfo>();

        internal GridViewRowCollection(RadGridView grid) { _grid = grid; }

        public GridViewRowInfo this[int index] => _rows[index];
        internal int Count => _rows.Count;

        public GridViewRowInfo Add(params object[] values)
        {
            var row = new GridViewRowInfo(_grid);
            for (var i = 0; i < values.Length; i++) row.Cells[i].Value = values[i];
            return _add(row);
        }

        public GridViewRowInfo AddNew() => _add(new GridViewRowInfo(_grid));

        public int IndexOf(GridViewRowInfo row) => _rows.IndexOf(row);

        public void Clear()
        {
            _rows.Clear();
            _grid.RowsChanged();
        }

        private GridViewRowInfo _add(GridViewRowInfo row)
        {
            _rows.Add(row);
            _grid.RowsChanged();
            return row;
        }

        public IEnumerator<GridViewRowInfo> GetEnumerator() => _rows.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GridViewTemplate : ISupportInitialize
    {
        internal GridViewTemplate(RadGridView grid)
        {
            Columns = new GridViewColumnCollection(grid.ColumnsChanged);
        }

        /// <summary>
        /// Apart from AutoSizeColumnsMode and Columns, the template's settings are stored but never
        /// read in this stub: the view never groups, filters, reorders columns or offers a column
        /// chooser, and row headers stay hidden whatever ShowRowHeaderColumn says, while Telerik
        /// acts on each.
        /// </summary>
        public bool AllowColumnChooser { get; set; } = true;
        public bool AllowColumnReorder { get; set; } = true;
        public bool AllowColumnResize { get; set; } = true;
        public bool AllowDragToGroup { get; set; } = true;
        public bool AllowRowResize { get; set; } = true;
        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode { get; set; }
        public GridViewColumnCollection Columns { get; }
        public bool EnableFiltering { get; set; }
        public bool EnableGrouping { get; set; } = true;
        public bool EnableSorting { get; set; } = true;
        public bool ShowFilteringRow { get; set; }
        public bool ShowRowHeaderColumn { get; set; } = true;
        public List<GridViewTemplate> Templates { get; } = new List<GridViewTemplate>();
        public TableViewDefinition ViewDefinition { get; set; }

        internal Action BestFit;
        public void BestFitColumns() => BestFit?.Invoke();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class GridViewSummaryItem
    {
        public string Name { get; set; }
        public string FormatString { get; set; } = "{0}";
        public GridAggregateFunction Aggregate { get; set; }
    }

    public class GridViewSummaryRowItem : List<GridViewSummaryItem> { }

    public class GridViewSummaryRowCollection : Collection<GridViewSummaryRowItem>
    {
        private readonly Action _changed;

        internal GridViewSummaryRowCollection(Action changed) { _changed = changed; }

        protected override void InsertItem(int index, GridViewSummaryRowItem item) { base.InsertItem(index, item); _changed(); }
        protected override void ClearItems() { base.ClearItems(); _changed(); }
    }

    public class GridScrollBar
    {
        private readonly DataGridView _view;

        internal GridScrollBar(DataGridView view) { _view = view; }

        public int Value
        {
            get => _view.HorizontalScrollingOffset;
            set => _view.HorizontalScrollingOffset = Math.Max(0, value);
        }

        public int Maximum => Math.Max(0, _view.Columns.GetColumnsWidth(DataGridViewElementStates.Visible) - _view.DisplayRectangle.Width);
    }

    public class GridTableElement : RadElement
    {
        private readonly RadGridView _grid;

        internal GridTableElement(RadGridView grid, DataGridView view)
        {
            _grid = grid;
            HScrollBar = new GridScrollBar(view);
        }

        /// <summary>Text shown over the grid's empty area.</summary>
        public override string Text
        {
            get => base.Text;
            set { base.Text = value; _grid.ViewInvalidate(); }
        }

        public GridScrollBar HScrollBar { get; }
    }

    public class GridCellElement : LightVisualElement
    {
        public GridViewDataColumn ColumnInfo { get; internal set; }
        internal GridViewRowInfo RowInfo { get; set; }
        public int RowIndex { get; internal set; }
        public int ColumnIndex { get; internal set; }
    }

    public class GridDataCellElement : GridCellElement { }
    public class GridHeaderCellElement : GridCellElement { }
    public class GridSummaryCellElement : GridCellElement { }

    public class GridRowElement : LightVisualElement
    {
        public GridViewRowInfo RowInfo { get; internal set; }
    }

    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);
    public delegate void RowFormattingEventHandler(object sender, RowFormattingEventArgs e);
    public delegate void ContextMenuOpeningEventHandler(object sender, ContextMenuOpeningEventArgs e);
    public delegate void GridViewSelectionCancelEventHandler(object sender, GridViewSelectionCancelEventArgs e);
    public delegate void GridViewBindingCompleteEventHandler(object sender, GridViewBindingCompleteEventArgs e);

    public class CellFormattingEventArgs : EventArgs
    {
        internal CellFormattingEventArgs(GridCellElement cell) { CellElement = cell; }
        public GridCellElement CellElement { get; }
    }

    public class RowFormattingEventArgs : EventArgs
    {
        internal RowFormattingEventArgs(GridRowElement row) { RowElement = row; }
        public GridRowElement RowElement { get; }
    }

    public class ContextMenuOpeningEventArgs : CancelEventArgs
    {
        internal ContextMenuOpeningEventArgs(object provider, RadDropDownMenu menu) { ContextMenuProvider = provider; ContextMenu = menu; }
        public object ContextMenuProvider { get; }
        public RadDropDownMenu ContextMenu { get; set; }
    }

    public class GridViewSelectionCancelEventArgs : CancelEventArgs { }
    public class GridViewBindingCompleteEventArgs : EventArgs { }

    public class RadGridView : Control, ISupportInitialize
    {
        private readonly DataGridView _view;
        private readonly ToolTip _tip = new ToolTip();
        private readonly Dictionary<Point, GridSummaryCellElement> _summaryCells = new Dictionary<Point, GridSummaryCellElement>();
        private object _dataSource;
        private GridViewRowInfo _currentRow;
        private GridDataCellElement _currentCell;
        private int _defer;
        private bool _dirty;

        public RadGridView()
        {
            _view = new DoubleBufferedView {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false, RowHeadersVisible = false, MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.CellSelect, BackgroundColor = SystemColors.Window,
                AutoGenerateColumns = false, ShowCellToolTips = false, EditMode = DataGridViewEditMode.EditProgrammatically,
            };
            Controls.Add(_view);
            MasterTemplate = new GridViewTemplate(this) { BestFit = () => _view.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells) };
            Rows = new GridViewRowCollection(this);
            TableElement = new GridTableElement(this, _view);
            SummaryRowsBottom = new GridViewSummaryRowCollection(RowsChanged);
            _view.CellFormatting += _cellFormatting;
            _view.CellMouseDown += _cellMouseDown;
            _view.CellMouseClick += _cellMouseClick;
            _view.CellMouseEnter += _cellMouseEnter;
            _view.CellPainting += _cellPainting;
            _view.Paint += _paintEmptyText;
        }

        public GridViewTemplate MasterTemplate { get; }
        public GridViewColumnCollection Columns => MasterTemplate.Columns;
        public GridViewRowCollection Rows { get; }
        public GridTableElement TableElement { get; }
        public GridViewSummaryRowCollection SummaryRowsBottom { get; }
        public List<object> Relations { get; } = new List<object>();
        public int ColumnCount => Columns.Count;
        public int RowCount => Rows.Count;
        /// <summary>
        /// AutoSizeRows, ReadOnly, ShowGroupPanel and the filtering flags are only stored here: the
        /// view is always read-only with fixed-height rows, and no group panel or filter row
        /// appears, unlike Telerik.
        /// </summary>
        public bool AutoSizeRows { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool EnableFiltering { get; set; }
        public bool EnableCustomFiltering { get; set; }

        public event CellFormattingEventHandler ViewCellFormatting;
        public event RowFormattingEventHandler RowFormatting;
        public event ContextMenuOpeningEventHandler ContextMenuOpening;
        public event ToolTipTextNeededEventHandler ToolTipTextNeeded;
        public event GridViewSelectionCancelEventHandler SelectionChanging;
        public event GridViewBindingCompleteEventHandler DataBindingComplete;

        /// <summary>
        /// Binding makes one column per public property of the items and one row per item; the
        /// columns made by an earlier binding go, the columns added by code stay.
        /// </summary>
        public object DataSource
        {
            get => _dataSource;
            set {
                _dataSource = value;
                _defer++;
                Rows.Clear();
                foreach (var c in Columns.Where(c => c.Generated).ToList()) Columns.Remove(c);
                if (value is IEnumerable items) {
                    var list = items.Cast<object>().ToList();
                    var type = list.FirstOrDefault()?.GetType() ?? value.GetType().GetGenericArguments().FirstOrDefault();
                    var props = type == null ? new PropertyDescriptor[0] : TypeDescriptor.GetProperties(type).Cast<PropertyDescriptor>().ToArray();
                    var cols = props.Select(p => new GridViewTextBoxColumn { Name = p.Name, HeaderText = p.DisplayName, FieldName = p.Name, DataType = p.PropertyType, Generated = true }).ToList();
                    foreach (var c in cols) Columns.Add(c);
                    foreach (var item in list) {
                        var row = Rows.AddNew();
                        for (var i = 0; i < props.Length; i++) row.Cells[cols[i].Index].Value = props[i].GetValue(item);
                    }
                }
                _defer--;
                RowsChanged();
                DataBindingComplete?.Invoke(this, new GridViewBindingCompleteEventArgs());
            }
        }

        public GridViewRowInfo CurrentRow
        {
            get => _currentRow;
            set {
                _currentRow = value;
                _currentCell = value == null ? null : _cellElement(value.Index, Math.Max(0, _currentCell?.ColumnIndex ?? 0));
                _showCurrent();
            }
        }

        public GridDataCellElement CurrentCell => _currentCell;

        public void ClearSelection() => _view.ClearSelection();

        public new void Focus() => _view.Focus();

        public IDisposable DeferRefresh()
        {
            _defer++;
            return new Deferral(this);
        }

        public void BeginInit() => _defer++;

        public void EndInit()
        {
            _defer--;
            if (_dirty) RowsChanged();
        }

        internal void ViewInvalidate() => _view.Invalidate();

        internal void ColumnsChanged() => RowsChanged();

        /// <summary>Copies the model into the view, unless deferred.</summary>
        internal void RowsChanged()
        {
            if (_defer > 0) {
                _dirty = true;
                return;
            }
            _dirty = false;
            if (_currentRow != null && _currentRow.Index < 0) _currentRow = null;
            _view.SuspendLayout();
            _view.Rows.Clear();
            _view.Columns.Clear();
            _summaryCells.Clear();
            _tip.Hide(_view);
            _view.ColumnHeadersVisible = true;
            _view.AutoSizeColumnsMode = MasterTemplate.AutoSizeColumnsMode == GridViewAutoSizeColumnsMode.Fill
                ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            foreach (var c in Columns) {
                // Every view column is made not sortable, so a header click never sorts in this
                // stub, even with EnableSorting true; in Telerik a header click sorts when sorting
                // is enabled.
                var vc = new DataGridViewTextBoxColumn { Name = c.Name, HeaderText = c.HeaderText, Width = Math.Max(c.Width, 20), SortMode = DataGridViewColumnSortMode.NotSortable };
                vc.DefaultCellStyle.Alignment = _align(c.TextAlignment);
                vc.HeaderCell.Style.Alignment = _align(c.HeaderTextAlignment);
                _view.Columns.Add(vc);
            }
            if (Columns.Count > 0) {
                foreach (var row in Rows) {
                    var i = _view.Rows.Add();
                    var re = new GridRowElement { RowInfo = row };
                    // RowFormatting is raised once per row only when the view is rebuilt, and only
                    // DrawFill with BackColor is taken from the element; Telerik raises it as rows
                    // are drawn and applies other styles set on the row element, such as ForeColor
                    // and Font.
                    RowFormatting?.Invoke(this, new RowFormattingEventArgs(re));
                    if (re.DrawFill) _view.Rows[i].DefaultCellStyle.BackColor = re.BackColor;
                }
                foreach (var summary in SummaryRowsBottom) {
                    var i = _view.Rows.Add();
                    _view.Rows[i].DefaultCellStyle.BackColor = SystemColors.Info;
                    foreach (var item in summary) {
                        var col = Columns[item.Name];
                        if (col == null) continue;
                        var sum = Rows.Select(r => r.Cells[col.Index].Value).Where(v => v != null && !(v is string s && s == ""))
                            .Sum(v => Convert.ToDecimal(v));
                        var cell = new GridSummaryCellElement { ColumnInfo = col, ColumnIndex = col.Index, RowIndex = -1, Text = string.Format(item.FormatString, sum) };
                        ViewCellFormatting?.Invoke(this, new CellFormattingEventArgs(cell));
                        _summaryCells[new Point(col.Index, i)] = cell;
                    }
                }
            }
            _view.ResumeLayout();
            _showCurrent();
            _view.Invalidate();
        }

        internal void CellChanged(GridViewRowInfo row, GridViewCellInfo cell)
        {
            if (_defer > 0 || _summaryCells.Count > 0 || row.Index < 0 || row.Index >= _view.Rows.Count) {
                RowsChanged();
                return;
            }
            _view.InvalidateRow(row.Index);
        }

        private static DataGridViewContentAlignment _align(ContentAlignment a) => (DataGridViewContentAlignment)(int)a;

        private GridDataCellElement _cellElement(int row, int column)
        {
            if (row < 0 || row >= Rows.Count || column < 0 || column >= Columns.Count) return null;
            return new GridDataCellElement { RowIndex = row, ColumnIndex = column, RowInfo = Rows[row], ColumnInfo = Columns[column] };
        }

        private void _showCurrent()
        {
            if (_currentRow == null || _currentCell == null || _currentRow.Index >= _view.Rows.Count || _currentCell.ColumnIndex >= _view.Columns.Count) {
                _view.ClearSelection();
                return;
            }
            _view.ClearSelection();
            _view.Rows[_currentRow.Index].Cells[_currentCell.ColumnIndex].Selected = true;
        }

        private void _cellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells are skipped, so ViewCellFormatting never sees a GridHeaderCellElement
            // in this stub, although Telerik raises it for header cells too.
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            if (_summaryCells.TryGetValue(new Point(e.ColumnIndex, e.RowIndex), out var summary)) {
                var button = summary.Children.OfType<RadButtonElement>().FirstOrDefault();
                e.Value = button?.Text ?? summary.Text;
                e.FormattingApplied = true;
                return;
            }
            if (e.RowIndex >= Rows.Count || e.ColumnIndex >= Columns.Count) return;
            var col = Columns[e.ColumnIndex];
            var value = Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            var element = _cellElement(e.RowIndex, e.ColumnIndex);
            element.Text = value == null ? "" : string.IsNullOrEmpty(col.FormatString) ? Convert.ToString(value) : string.Format(col.FormatString, value);
            // The element is made fresh for each call and only its Text reaches the view, so
            // colours, fonts or images a handler sets are dropped here, whereas Telerik draws the
            // cell with them.
            ViewCellFormatting?.Invoke(this, new CellFormattingEventArgs(element));
            e.Value = element.Text;
            e.FormattingApplied = true;
        }

        private void _cellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0 || !_summaryCells.TryGetValue(new Point(e.ColumnIndex, e.RowIndex), out var summary)) return;
            var button = summary.Children.OfType<RadButtonElement>().FirstOrDefault();
            if (button == null) return;
            e.PaintBackground(e.CellBounds, false);
            var r = Rectangle.Inflate(e.CellBounds, -1, -1);
            ButtonRenderer.DrawButton(e.Graphics, r, System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            var textRect = r;
            if (button.Image != null) {
                var h = Math.Min(r.Height - 4, button.Image.Height);
                var imgRect = new Rectangle(r.Right - h - 4, r.Top + (r.Height - h) / 2, h, h);
                e.Graphics.DrawImage(button.Image, imgRect);
                textRect.Width -= h + 6;
            }
            TextRenderer.DrawText(e.Graphics, button.Text, Font, textRect, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            e.Handled = true;
        }

        private void _paintEmptyText(object sender, PaintEventArgs e)
        {
            if (string.IsNullOrEmpty(TableElement.Text)) return;
            var top = _view.ColumnHeadersVisible && _view.Columns.Count > 0 ? _view.ColumnHeadersHeight : 0;
            var r = new Rectangle(0, top, _view.Width, _view.Height - top);
            TextRenderer.DrawText(e.Graphics, TableElement.Text, Font, r, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private void _cellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            object provider;
            if (e.RowIndex < 0 && e.ColumnIndex >= 0) {
                provider = new GridHeaderCellElement { RowIndex = -1, ColumnIndex = e.ColumnIndex, ColumnInfo = Columns[e.ColumnIndex] };
            } else {
                var cell = _cellElement(e.RowIndex, e.ColumnIndex);
                if (cell == null) return;
                _currentRow = cell.RowInfo;
                _currentCell = cell;
                _showCurrent();
                provider = cell;
            }
            // The menu passed is null, so nothing opens unless a handler sets ContextMenu; Telerik
            // passes its default grid menu here, which handlers may change or replace.
            var args = new ContextMenuOpeningEventArgs(provider, null);
            ContextMenuOpening?.Invoke(this, args);
            if (!args.Cancel && args.ContextMenu != null) {
                var r = _view.GetCellDisplayRectangle(Math.Max(e.ColumnIndex, 0), e.RowIndex, false);
                args.ContextMenu.Show(_view, new Point(r.X + e.X, r.Y + e.Y));
            }
        }

        private void _cellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            if (_summaryCells.TryGetValue(new Point(e.ColumnIndex, e.RowIndex), out var summary)) {
                summary.Children.OfType<RadButtonElement>().FirstOrDefault()?.PerformClick();
                return;
            }
            var cell = _cellElement(e.RowIndex, e.ColumnIndex);
            if (cell == null) return;
            var changing = new GridViewSelectionCancelEventArgs();
            SelectionChanging?.Invoke(this, changing);
            if (changing.Cancel) return;
            _currentRow = cell.RowInfo;
            _currentCell = cell;
            _showCurrent();
            OnClick(new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
        }

        private void _cellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            var cell = _cellElement(e.RowIndex, e.ColumnIndex);
            _tip.Hide(_view);
            if (cell == null || ToolTipTextNeeded == null) return;
            var args = new ToolTipTextNeededEventArgs(_tip);
            ToolTipTextNeeded(cell, args);
            if (string.IsNullOrEmpty(args.ToolTipText)) return;
            var r = _view.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            _tip.Show(args.ToolTipText, _view, r.Left + 10, r.Bottom + 2, _tip.AutoPopDelay > 0 ? Math.Min(_tip.AutoPopDelay, 30000) : 5000);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _tip.Dispose();
            base.Dispose(disposing);
        }

        private sealed class Deferral : IDisposable
        {
            private RadGridView _grid;

            public Deferral(RadGridView grid) { _grid = grid; }

            public void Dispose()
            {
                if (_grid == null) return;
                _grid._defer--;
                if (_grid._defer == 0) _grid.RowsChanged();
                _grid = null;
            }
        }

        private sealed class DoubleBufferedView : DataGridView
        {
            public DoubleBufferedView() { DoubleBuffered = true; }
        }
    }
}
