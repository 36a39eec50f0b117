/*
 * Stand-in for Telerik UI for WinForms: the element layer (items, menu items, cell elements,
 * properties that styles are reset on) and the small enums and event types the suite uses.
 * Elements here are plain objects that the stand-in's controls show through Windows Forms controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }
    public enum GradientStyles { Solid, Linear, Radial, Glass, OfficeGlass, Gel, Vista }
    public enum ValueResetFlags { None, Local, Style, All }

    /// <summary>A property of an element that a local value can be set on and reset.</summary>
    public sealed class RadProperty
    {
        public RadProperty(string name) { Name = name; }
        public string Name { get; }
    }

    public class RadElement
    {
        private readonly Dictionary<RadProperty, object> _local = new Dictionary<RadProperty, object>();

        public string Name { get; set; }
        public virtual string Text { get; set; } = "";
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public ElementVisibility Visibility { get; set; }
        public Size MinSize { get; set; }
        public List<RadElement> Children { get; } = new List<RadElement>();

        public event EventHandler Click;

        public void SetValue(RadProperty property, object value) => _local[property] = value;

        public void ResetValue(RadProperty property, ValueResetFlags flags)
        {
            if (flags != ValueResetFlags.None) _local.Remove(property);
        }

        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class VisualElement : RadElement
    {
        public static readonly RadProperty ForeColorProperty = new RadProperty("ForeColor");
        public static readonly RadProperty FontProperty = new RadProperty("Font");
    }

    public class RadItem : VisualElement
    {
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
    }

    public class RootRadElement : RadElement { }

    /// <summary>Theme manager component: themes aren't drawn here.</summary>
    public class RadThemeManager : Component { }

    public delegate void ToolTipTextNeededEventHandler(object sender, ToolTipTextNeededEventArgs e);

    public class ToolTipTextNeededEventArgs : EventArgs
    {
        public ToolTipTextNeededEventArgs(System.Windows.Forms.ToolTip toolTip, string text = "")
        {
            ToolTip = toolTip;
            ToolTipText = text;
        }

        public string ToolTipText { get; set; }
        public System.Windows.Forms.ToolTip ToolTip { get; }
    }

    /// <summary>
    /// Raises ToolTipTextNeeded for a control when the mouse rests on it and shows the text given.
    /// </summary>
    internal static class ToolTipSource
    {
        public static void Attach(System.Windows.Forms.Control control, Func<ToolTipTextNeededEventHandler> handler)
        {
            var tip = new System.Windows.Forms.ToolTip();
            control.MouseHover += (s, e) => {
                var h = handler();
                if (h == null) return;
                var args = new ToolTipTextNeededEventArgs(tip);
                h(control, args);
                if (!string.IsNullOrEmpty(args.ToolTipText)) tip.SetToolTip(control, args.ToolTipText);
            };
            control.Disposed += (s, e) => tip.Dispose();
        }
    }
}

namespace Telerik.WinControls.Data
{
    internal static class NamespaceHolder { }
}

namespace Telerik.WinControls.UI
{
    public class LightVisualElement : VisualElement
    {
        public static readonly RadProperty TextAlignmentProperty = new RadProperty("TextAlignment");
        public static readonly RadProperty ImageAlignmentProperty = new RadProperty("ImageAlignment");

        public bool DrawFill { get; set; }
        public GradientStyles GradientStyle { get; set; }
        public Color BackColor { get; set; }
        public Image Image { get; set; }
        public ContentAlignment ImageAlignment { get; set; }
    }

    public class RadButtonElement : LightVisualElement { }

    public class RadMenuItemBase : RadItem
    {
        public RadItemCollection Items { get; } = new RadItemCollection();
    }

    public class RadMenuItem : RadMenuItemBase
    {
        public RadMenuItem() { }
        public RadMenuItem(string text) { Text = text; }
    }

    public class RadMenuSeparatorItem : RadMenuItemBase { }

    public class RadItemCollection : List<RadItem>
    {
        public new void AddRange(IEnumerable<RadItem> items) => base.AddRange(items);
    }

    public enum ToggleState { Off, On, Indeterminate }

    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs args);
    public delegate void StateChangingEventHandler(object sender, StateChangingEventArgs args);

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(ToggleState state) { ToggleState = state; }
        public ToggleState ToggleState { get; }
    }

    public class StateChangingEventArgs : CancelEventArgs
    {
        public StateChangingEventArgs(ToggleState oldValue, ToggleState newValue) { OldValue = oldValue; NewValue = newValue; }
        public ToggleState OldValue { get; }
        public ToggleState NewValue { get; }
    }

    public delegate void ValueChangingEventHandler(object sender, ValueChangingEventArgs e);

    public class ValueChangingEventArgs : CancelEventArgs
    {
        public ValueChangingEventArgs(object newValue, object oldValue) { NewValue = newValue; OldValue = oldValue; }
        public object NewValue { get; set; }
        public object OldValue { get; }
    }

    public delegate void RadPopupClosingEventHandler(object sender, RadPopupClosingEventArgs args);

    public class RadPopupClosingEventArgs : CancelEventArgs { }
}
