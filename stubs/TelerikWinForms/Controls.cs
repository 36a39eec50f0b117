/*
 * Stand-in for Telerik UI for WinForms: the editors, buttons, panels, split container and context
 * menu the suite uses, each on the Windows Forms control that does the same job.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadRadioButton : RadioButton, ISupportInitialize
    {
        public RadRadioButton() { ToolTipSource.Attach(this, () => ToolTipTextNeeded); }

        public bool IsChecked { get => Checked; set => Checked = value; }
        public CheckState CheckState { set => Checked = value == CheckState.Checked; }

        public event EventHandler CheckStateChanged;
        public event StateChangedEventHandler ToggleStateChanged;
        public event StateChangingEventHandler ToggleStateChanging;
        public event ToolTipTextNeededEventHandler ToolTipTextNeeded;

        protected override void OnClick(EventArgs e)
        {
            if (!Checked && ToggleStateChanging != null) {
                var args = new StateChangingEventArgs();
                ToggleStateChanging(this, args);
                if (args.Cancel) return;
            }
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            CheckStateChanged?.Invoke(this, e);
            ToggleStateChanged?.Invoke(this, new StateChangedEventArgs());
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadCheckBox : CheckBox, ISupportInitialize
    {
        public event StateChangedEventHandler ToggleStateChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ToggleStateChanged?.Invoke(this, new StateChangedEventArgs());
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadToggleSwitchElement : RadElement
    {
        public bool Value { get; internal set; }
    }

    /// <summary>An on/off switch, shown as a push-button check box; ValueChanged comes from its element.</summary>
    public class RadToggleSwitch : CheckBox
    {
        public RadToggleSwitch()
        {
            Appearance = Appearance.Button;
            TextAlign = ContentAlignment.MiddleCenter;
            Text = "Off";
        }

        internal RadToggleSwitchElement ToggleSwitchElement { get; } = new RadToggleSwitchElement();
        public bool Value { get => Checked; set => Checked = value; }
        public string OnText { get; set; } = "On";
        public string OffText { get; set; } = "Off";

        public event EventHandler ValueChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ToggleSwitchElement.Value = Checked;
            Text = Checked ? OnText : OffText;
            ValueChanged?.Invoke(ToggleSwitchElement, e);
        }
    }

    public class RadPanel : Panel, ISupportInitialize
    {
        public RadPanel() { ToolTipSource.Attach(this, () => ToolTipTextNeeded); }

        public event ToolTipTextNeededEventHandler ToolTipTextNeeded;

        [Browsable(true)]
        public override string Text { get => base.Text; set => base.Text = value; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadGroupBox : GroupBox, ISupportInitialize
    {
        public string HeaderText { set => Text = value; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadScrollablePanelContainer : Panel { }

    public class RadScrollablePanel : Panel, ISupportInitialize
    {
        public RadScrollablePanel()
        {
            PanelContainer = new RadScrollablePanelContainer { Dock = DockStyle.Fill, AutoScroll = true };
            Controls.Add(PanelContainer);
        }

        public RadScrollablePanelContainer PanelContainer { get; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SplitPanelSizeInfo
    {
        public SizeF AutoSizeScale { get; set; }
        public Size SplitterCorrection { get; set; }
    }

    /// <summary>A pane of a RadSplitContainer; a collapsed pane is hidden.</summary>
    public class SplitPanel : Panel, ISupportInitialize
    {
        private bool _collapsed;

        /// <summary>The size given from outside, which the container's layout keeps; its own placing doesn't change it.</summary>
        internal Size Desired = new Size(200, 100);
        internal bool Laying;

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (!Laying && (specified & BoundsSpecified.Size) != 0) Desired = new Size(width, height);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        public RootRadElement RootElement { get; } = new RootRadElement();
        public SplitPanelSizeInfo SizeInfo { get; } = new SplitPanelSizeInfo();

        public bool Collapsed
        {
            get => _collapsed;
            set {
                _collapsed = value;
                Visible = !value;
                Parent?.PerformLayout();
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>
    /// Lays its SplitPanels side by side (or one above the other with Orientation Horizontal), the
    /// last one taking the room left. Between two panes a splitter button collapses or expands the
    /// pane before it.
    /// </summary>
    public class RadSplitContainer : Panel, ISupportInitialize
    {
        public RootRadElement RootElement { get; } = new RootRadElement();
        public bool EnableCollapsing { get; set; }
        public int SplitterWidth { get; set; } = 4;
        public bool UseSplitterButtons { get; set; }
        public Orientation Orientation { get; set; } = Orientation.Vertical;


        private Button _splitter(SplitPanel panel)
        {
            var splitter = Controls.OfType<Button>().FirstOrDefault(b => b.Tag == panel);
            if (splitter != null || !EnableCollapsing && !UseSplitterButtons) return splitter;
            splitter = new Button { Tag = panel, FlatStyle = FlatStyle.Flat, Text = "", Name = panel.Name + "Splitter", TabStop = false };
            splitter.Click += (s, a) => panel.Collapsed = !panel.Collapsed;
            Controls.Add(splitter);
            return splitter;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            var panels = Controls.OfType<SplitPanel>().ToList();
            var across = Orientation == Orientation.Vertical;
            var x = 0;
            var client = ClientRectangle;
            var length = across ? client.Width : client.Height;
            for (var i = 0; i < panels.Count; i++) {
                var p = panels[i];
                var last = i == panels.Count - 1;
                if (!p.Collapsed) {
                    var w = last ? Math.Max(length - x, 0) : Math.Max(0, Math.Min(across ? p.Desired.Width : p.Desired.Height, length - x));
                    p.Laying = true;
                    if (across) p.SetBounds(x, 0, w, client.Height);
                    else p.SetBounds(0, x, client.Width, w);
                    p.Laying = false;
                    x += w;
                }
                var splitter = last ? null : _splitter(p);
                if (splitter != null) {
                    splitter.Text = across ? (p.Collapsed ? ">" : "<") : (p.Collapsed ? "v" : "^");
                    var size = Math.Max(SplitterWidth, 12);
                    if (across) splitter.SetBounds(x, 0, size, client.Height);
                    else splitter.SetBounds(0, x, client.Width, size);
                    x += size;
                }
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadSpinEditor : NumericUpDown, ISupportInitialize
    {
        /// <summary>
        /// Stored but never read, so the arrow buttons always show in this stub; in Telerik, false
        /// hides them.
        /// </summary>
        public bool ShowUpDownButtons { get; set; } = true;

        public event ValueChangingEventHandler ValueChanging;

        public new decimal Value
        {
            get => base.Value;
            set {
                if (value == base.Value) return;
                // Only values set through this property in code raise ValueChanging here, so
                // typing or arrow clicks change the value without it; in Telerik, user changes
                // raise it too and can be cancelled.
                if (ValueChanging != null) {
                    var args = new ValueChangingEventArgs(value);
                    ValueChanging(this, args);
                    if (args.Cancel) return;
                }
                base.Value = value;
            }
        }

        public new void BeginInit() { }
        public new void EndInit() { }
    }

    public class RadTextBox : TextBox, ISupportInitialize
    {
        /// <summary>
        /// NullText and ShowNullText are stored but nothing draws them, so an empty box stays blank
        /// in this stub; Telerik shows NullText as a hint in an empty box.
        /// </summary>
        public string NullText { get; set; }
        public bool ShowNullText { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadLabel : Label, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadProgressBar : ProgressBar, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadDateTimePickerCalendar
    {
        public Size DropDownMinSize { get; set; }
    }

    public class RadDateTimePickerElement : RadElement
    {
        /// <summary>
        /// Stored only: the drop-down never offers a time picker in this stub, whereas Telerik adds
        /// one when this is true.
        /// </summary>
        public bool ShowTimePicker { get; set; }
        public object CurrentBehavior { get; } = new RadDateTimePickerCalendar();
    }

    public class RadDateTimePicker : DateTimePicker, ISupportInitialize
    {
        public RadDateTimePickerElement DateTimePickerElement { get; } = new RadDateTimePickerElement();
        /// <summary>
        /// Culture is never read in this stub, so dates show in the DateTimePicker's own format and
        /// not formatted by this culture as in Telerik.
        /// </summary>
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

        public event ValueChangingEventHandler ValueChanging;
        public event RadPopupClosingEventHandler Closing;

        public new DateTime Value
        {
            get => base.Value;
            set {
                // ValueChanging is raised only when code sets Value; a date picked in the calendar
                // changes the value without it here, unlike Telerik, which raises it for user
                // changes too.
                if (ValueChanging != null) {
                    var args = new ValueChangingEventArgs(value);
                    ValueChanging(this, args);
                    if (args.Cancel) return;
                }
                base.Value = value;
            }
        }

        protected override void OnCloseUp(EventArgs eventargs)
        {
            // Cancel on these arguments is ignored in this stub and the drop-down closes anyway;
            // in Telerik, setting Cancel keeps the popup open.
            Closing?.Invoke(this, new RadPopupClosingEventArgs());
            base.OnCloseUp(eventargs);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The drop-down of a RadContextMenu, shown as a ContextMenuStrip built from its items.</summary>
    public class RadDropDownMenu
    {
        internal RadItemCollection Items { get; }

        internal RadDropDownMenu(RadItemCollection items) { Items = items; }

        internal void Show(Control control, Point location)
        {
            var strip = new ContextMenuStrip();
            _fill(strip.Items, Items);
            strip.Closed += (s, e) => control.BeginInvoke((Action)strip.Dispose);
            strip.Show(control, location);
        }

        private static void _fill(ToolStripItemCollection target, RadItemCollection items)
        {
            foreach (var item in items) {
                if (item.Visibility != ElementVisibility.Visible) continue;
                if (item is RadMenuSeparatorItem) {
                    target.Add(new ToolStripSeparator());
                    continue;
                }
                var mi = new ToolStripMenuItem(item.Text) { Enabled = item.Enabled, Name = item.Name };
                if (item is RadMenuItemBase parent && parent.Items.Count > 0) _fill(mi.DropDownItems, parent.Items);
                else mi.Click += (s, e) => item.PerformClick();
                target.Add(mi);
            }
        }
    }

    public class RadContextMenu : Component
    {
        private RadContextMenu() { DropDown = new RadDropDownMenu(Items); }
        public RadContextMenu(IContainer container) : this() { container?.Add(this); }

        public RadItemCollection Items { get; } = new RadItemCollection();
        public RadDropDownMenu DropDown { get; }

        public void Show(Control control, Point location) => DropDown.Show(control, location);
    }
}
