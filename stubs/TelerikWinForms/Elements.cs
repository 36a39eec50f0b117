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
    public enum ElementVisibility { Visible, Collapsed }
    public enum GradientStyles { Solid }
    public enum ValueResetFlags { Local }

    /// <summary>A property of an element that a local value can be reset on.</summary>
    public sealed class RadProperty
    {
    }

    public class RadElement
    {
        public string Name { get; set; }
        public virtual string Text { get; set; } = "";
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public ElementVisibility Visibility { get; set; }
        public Size MinSize { get; set; }
        public List<RadElement> Children { get; } = new List<RadElement>();

        public event EventHandler Click;

        /// <summary>No local values are set on the stand-in's elements (each formatting gets fresh ones), so there is nothing to reset.</summary>
        public void ResetValue(RadProperty property, ValueResetFlags flags)
        {
        }

        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class VisualElement : RadElement
    {
        public static readonly RadProperty ForeColorProperty = new RadProperty();
        public static readonly RadProperty FontProperty = new RadProperty();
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
        internal ToolTipTextNeededEventArgs(System.Windows.Forms.ToolTip toolTip, string text = "")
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
        public static readonly RadProperty TextAlignmentProperty = new RadProperty();
        public static readonly RadProperty ImageAlignmentProperty = new RadProperty();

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

    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs args);
    public delegate void StateChangingEventHandler(object sender, StateChangingEventArgs args);

    public class StateChangedEventArgs : EventArgs { }

    public class StateChangingEventArgs : CancelEventArgs { }

    public delegate void ValueChangingEventHandler(object sender, ValueChangingEventArgs e);

    public class ValueChangingEventArgs : CancelEventArgs
    {
        internal ValueChangingEventArgs(object newValue) { NewValue = newValue; }
        public object NewValue { get; }
    }

    public delegate void RadPopupClosingEventHandler(object sender, RadPopupClosingEventArgs args);

    public class RadPopupClosingEventArgs : CancelEventArgs { }
}
