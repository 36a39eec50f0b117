/*
 * Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's build throws
 * NotImplementedException): a chart of one or more series of (X, Y) points read from a bound data
 * source, drawn with GDI+ as columns on a date/number X axis, with a legend, value labels,
 * gridlines, a 3D look, zoom by dragging along X, per-point tooltips and HitTest for legend items
 * and points. Only the members the suite calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Imitates the WinForms chart control. DataBind copies X and Y values from a bound list into
    /// each series' points, and OnPaint lays them out as columns from the first chart area. OnPaint
    /// also records each drawn bar and legend row so HitTest, tooltips and drag-to-zoom can find
    /// them.
    /// </summary>
    public enum SeriesChartType { Column }
    public enum ChartValueType { DateTime = 8 }

    public class ChartNamedElement
    {
        public string Name { get; set; }
    }

    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        public T this[string name] => this.FirstOrDefault(x => x.Name == name) ?? throw new ArgumentException($"A chart element with the name '{name}' could not be found in the '{typeof(T).Name}Collection'.");
    }

    public class DataPoint
    {
        public double XValue { get; internal set; }
        public double[] YValues { get; internal set; } = { 0 };
        public string ToolTip { get; set; } = "";
    }

    public class DataPointCollection : Collection<DataPoint>
    {
    }

    public class Series : ChartNamedElement
    {
        public string ChartArea { get; set; } = "";
        public string Legend { get; set; } = "";
        public SeriesChartType ChartType { get; set; }
        public string XValueMember { get; set; } = "";
        public string YValueMembers { get; set; } = "";
        public ChartValueType XValueType { get; set; }
        public string LegendText { get; set; } = "";
        public bool IsValueShownAsLabel { get; set; }
        public bool IsVisibleInLegend { get; set; } = true;
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
    }

    public class AxisScaleView
    {
        internal double? Start, End;

        public bool Zoomable { get; set; } = true;

        internal void Zoom(double start, double end)
        {
            Start = Math.Min(start, end);
            End = Math.Max(start, end);
        }

        public void ZoomReset() => Start = End = null;
    }

    public class Axis
    {
        public Grid MajorGrid { get; } = new Grid();
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
    }

    public class Cursor
    {
        public bool AutoScroll { get; set; } = true;
        public bool IsUserSelectionEnabled { get; set; }
    }

    public class ChartArea3DStyle
    {
        public bool Enable3D { get; set; }
    }

    public class ChartArea : ChartNamedElement
    {
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Cursor CursorX { get; } = new Cursor();
        public ChartArea3DStyle Area3DStyle { get; } = new ChartArea3DStyle();
    }

    public class Legend : ChartNamedElement
    {
    }

    public class LegendItem
    {
    }

    public class TextAnnotation
    {
    }

    public class HitTestResult
    {
        public object Object { get; internal set; }
    }

    public class ToolTipEventArgs : EventArgs
    {
    }

    public class Chart : Control, ISupportInitialize
    {
        private readonly ToolTip _tip = new ToolTip();
        private readonly List<KeyValuePair<Rectangle, object>> _hits = new List<KeyValuePair<Rectangle, object>>();
        private Rectangle _plot;
        private double _xMin, _xMax;
        private int? _dragFrom;
        private object _tipTarget;

        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
        }

        public object DataSource { get; set; }
        public ChartNamedElementCollection<Series> Series { get; } = new ChartNamedElementCollection<Series>();
        public ChartNamedElementCollection<ChartArea> ChartAreas { get; } = new ChartNamedElementCollection<ChartArea>();
        public ChartNamedElementCollection<Legend> Legends { get; } = new ChartNamedElementCollection<Legend>();

        public event EventHandler<ToolTipEventArgs> GetToolTipText;

        /// <summary>
        /// Refills each series' points from the data source: X from XValueMember (a date becomes an
        /// OLE Automation date), Y from YValueMembers.
        /// </summary>
        public void DataBind()
        {
            foreach (var s in Series) {
                s.Points.Clear();
                if (!(DataSource is IEnumerable items)) continue;
                foreach (var item in items) {
                    var props = TypeDescriptor.GetProperties(item);
                    var x = string.IsNullOrEmpty(s.XValueMember) ? s.Points.Count + 1.0 : _number(props[s.XValueMember]?.GetValue(item));
                    // Only the first comma-separated name in YValueMembers is read, so every point
                    // gets a single Y value, unlike the library, which fills one Y value for each
                    // listed member.
                    var y = _number(props[s.YValueMembers.Split(',')[0].Trim()]?.GetValue(item));
                    s.Points.Add(new DataPoint { XValue = x, YValues = new[] { y } });
                }
            }
            Invalidate();
        }

        private static double _number(object v) => v is DateTime d ? d.ToOADate() : v == null ? 0 : Convert.ToDouble(v);

        public HitTestResult HitTest(int x, int y)
        {
            foreach (var hit in _hits)
                if (hit.Key.Contains(x, y)) return new HitTestResult { Object = hit.Value };
            return new HitTestResult();
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var area = ChartAreas.FirstOrDefault();
            if (e.Button == MouseButtons.Left && area != null && area.AxisX.ScaleView.Zoomable && area.CursorX.IsUserSelectionEnabled && _plot.Contains(e.Location)) _dragFrom = e.X;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_dragFrom.HasValue && Math.Abs(e.X - _dragFrom.Value) > 5 && _plot.Width > 0) {
                ChartAreas[0].AxisX.ScaleView.Zoom(_xAt(_dragFrom.Value), _xAt(e.X));
                Invalidate();
            }
            _dragFrom = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var hit = HitTest(e.X, e.Y);
            if (hit.Object == _tipTarget) return;
            _tipTarget = hit.Object;
            var text = (hit.Object as DataPoint)?.ToolTip ?? "";
            // The handler gets empty arguments, and anything it would set is ignored; the tooltip
            // text comes only from the point's ToolTip. In the library, ToolTipEventArgs carries
            // the hit result and a Text property that the handler fills in.
            GetToolTipText?.Invoke(this, new ToolTipEventArgs());
            if (string.IsNullOrEmpty(text)) _tip.Hide(this);
            else _tip.Show(text, this, e.X + 12, e.Y + 12, 30000);
        }

        private double _xAt(int px) => _xMin + (px - _plot.Left) * (_xMax - _xMin) / Math.Max(1, _plot.Width);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            _hits.Clear();
            var g = e.Graphics;
            // Only the first chart area is drawn, and the axes, zoom and 3D flag are taken from
            // it; the library draws every area in ChartAreas.
            var area = ChartAreas.FirstOrDefault();
            var visible = Series.ToList();
            var legendItems = visible.Where(s => s.IsVisibleInLegend && Legends.Count > 0).ToList();
            var legendWidth = legendItems.Count == 0 ? 0 : legendItems.Max(s => TextRenderer.MeasureText(_legendText(s), Font).Width) + 30;
            _plot = new Rectangle(60, 10, Math.Max(10, Width - 80 - legendWidth), Math.Max(10, Height - 50));
            var points = visible.SelectMany(s => s.Points).ToList();
            if (area == null) return;
            var view = area.AxisX.ScaleView;
            _xMin = view.Start ?? (points.Count == 0 ? 0 : points.Min(p => p.XValue));
            _xMax = view.End ?? (points.Count == 0 ? 1 : points.Max(p => p.XValue));
            if (_xMax - _xMin < 1e-9) { _xMin -= 0.5 / 24; _xMax += 0.5 / 24; }
            var pad = (_xMax - _xMin) * 0.05;
            double lo = _xMin - pad, hi = _xMax + pad;
            var yMax = Math.Max(0, points.Count == 0 ? 1 : points.Max(p => p.YValues[0]));
            var yMin = Math.Min(0, points.Count == 0 ? 0 : points.Min(p => p.YValues[0]));
            if (yMax - yMin < 1e-9) yMax = yMin + 1;
            int X(double v) => _plot.Left + (int)((v - lo) / (hi - lo) * _plot.Width);
            int Y(double v) => _plot.Bottom - (int)((v - yMin) / (yMax - yMin) * _plot.Height);
            _xMin = lo; _xMax = hi;
            var depth = area.Area3DStyle.Enable3D ? 8 : 0;

            using (var gridPen = new Pen(Color.LightGray))
            using (var axisPen = new Pen(Color.Black)) {
                for (var i = 0; i <= 5; i++) {
                    var v = yMin + (yMax - yMin) * i / 5;
                    var y = Y(v);
                    if (area.AxisY.MajorGrid.Enabled) g.DrawLine(gridPen, _plot.Left, y, _plot.Right, y);
                    TextRenderer.DrawText(g, v.ToString("#,##0"), Font, new Rectangle(0, y - 8, _plot.Left - 4, 16), ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
                }
                var isDate = visible.Any(s => s.XValueType == ChartValueType.DateTime);
                for (var i = 0; i <= 4; i++) {
                    var v = lo + (hi - lo) * i / 4;
                    var x = X(v);
                    if (area.AxisX.MajorGrid.Enabled) g.DrawLine(gridPen, x, _plot.Top, x, _plot.Bottom);
                    var label = isDate ? DateTime.FromOADate(v).ToString("MM/dd HH:mm") : v.ToString("0.##");
                    TextRenderer.DrawText(g, label, Font, new Rectangle(x - 50, _plot.Bottom + 4, 100, 16), ForeColor, TextFormatFlags.HorizontalCenter);
                }
                g.DrawLine(axisPen, _plot.Left, _plot.Top, _plot.Left, _plot.Bottom);
                g.DrawLine(axisPen, _plot.Left, Y(0), _plot.Right, Y(0));
            }

            var width = Math.Max(6, Math.Min(30, _plot.Width / Math.Max(1, points.Count * 2)));
            var clip = g.Clip;
            g.SetClip(new Rectangle(_plot.Left, 0, _plot.Width + depth + 1, Height));
            foreach (var s in visible) {
                // Every series is drawn as SteelBlue columns whatever its ChartType, while the
                // library gives each series its own palette colour.
                using (var brush = new SolidBrush(Color.SteelBlue))
                using (var dark = new SolidBrush(ControlPaint.Dark(Color.SteelBlue))) {
                    foreach (var p in s.Points) {
                        var x = X(p.XValue);
                        int y0 = Y(0), y1 = Y(p.YValues[0]);
                        var r = new Rectangle(x - width / 2, Math.Min(y0, y1), width, Math.Max(1, Math.Abs(y1 - y0)));
                        if (depth > 0) g.FillPolygon(dark, new[] { new Point(r.Right, r.Top), new Point(r.Right + depth, r.Top - depth), new Point(r.Right + depth, r.Bottom - depth), new Point(r.Right, r.Bottom) });
                        g.FillRectangle(brush, r);
                        _hits.Add(new KeyValuePair<Rectangle, object>(Rectangle.Inflate(r, 2, 2), p));
                        if (s.IsValueShownAsLabel) TextRenderer.DrawText(g, p.YValues[0].ToString("#,##0"), Font, new Point(x - width / 2, r.Top - 16), ForeColor);
                    }
                }
            }
            g.Clip = clip;

            var ly = _plot.Top;
            foreach (var s in legendItems) {
                var text = _legendText(s);
                var r = new Rectangle(_plot.Right + 16, ly, legendWidth - 6, 18);
                using (var brush = new SolidBrush(Color.SteelBlue)) g.FillRectangle(brush, r.Left, r.Top + 4, 10, 10);
                TextRenderer.DrawText(g, text, Font, new Point(r.Left + 14, r.Top + 2), ForeColor);
                _hits.Add(new KeyValuePair<Rectangle, object>(r, new LegendItem()));
                ly += 20;
            }
        }

        private static string _legendText(Series s) => string.IsNullOrEmpty(s.LegendText) ? s.Name : s.LegendText;

        protected override void Dispose(bool disposing)
        {
            if (disposing) _tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
