/*
 * Bindable menu entry whose name, tooltips, enabled state, separator flag and visibility raise
 * change notifications when set. ToolTip is derived from Enabled, so changes to Enabled or to
 * either tooltip also announce ToolTip. Once Lock is called, every setter ignores new values.
 */
using NorroTec.Base;

using System.Diagnostics;
using System.Windows;

namespace NorroTec.Model {
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    public class DropdownItem : BaseModel {
    
        /// <summary>
        /// Being protected, these fields can be written by subclasses directly, which bypasses both
        /// the lock and the notifications.
        /// </summary>
        protected bool _enabled = true;
        protected string _disabledToolTip;
        protected string _enabledToolTip;
        protected bool _isSeparator = false;
        protected string _name;
        protected Visibility _visibility = Visibility.Visible;
        protected bool _locked = false;

        public string DisabledToolTip {
            get => this._disabledToolTip;
            set {
                // A locked item drops the write silently, with no notification and no error.
                if (_locked) return;
                this._disabledToolTip = value;
                this.NotifyPropertyChanged("DisabledToolTip");
                this.NotifyPropertyChanged("ToolTip");
            }
        }

        public bool Enabled {
            get => this._enabled;
            set {
                if (_locked) return;
                this._enabled = value;
                this.NotifyPropertyChanged("Enabled");
                this.NotifyPropertyChanged("ToolTip");
            }
        }

        public string EnabledToolTip {
            get => this._enabledToolTip;
            set {
                if (_locked) return;
                this._enabledToolTip = value;
                this.NotifyPropertyChanged("EnabledToolTip");
                this.NotifyPropertyChanged("ToolTip");
            }
        }

        public bool IsSeparator {
            get => this._isSeparator;
            set {
                if (_locked) return;
                this._isSeparator = value;
                this.NotifyPropertyChanged("IsSeparator");
            }
        }

        public string Name {
            get => this._name;
            set {
                if (_locked) return;
                this._name = value;
                this.NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Example: with Enabled false this returns DisabledToolTip, and an unset tooltip for the
        /// current state returns null.
        /// </summary>
        public string ToolTip => Enabled ? EnabledToolTip : DisabledToolTip;

        public Visibility Visibility {
            get => this._visibility;
            set {
                if (_locked) return;
                this._visibility = value;
                this.NotifyPropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Separators start disabled, so their ToolTip is the unset DisabledToolTip.
        /// </summary>
        public static DropdownItem Separator() {
            return new DropdownItem {
                                                IsSeparator = true,
                                                Enabled = false,
                                            };
        }

        /// <summary>
        /// One-way: this class has no member that clears _locked, so the setters stay inert
        /// afterwards.
        /// </summary>
        public void Lock() {
            _locked = true;
        }

        private string GetDebuggerDisplay() {
            return Name + " - " + ToolTip;
        }
    }
}
