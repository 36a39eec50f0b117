/*
 * Holds one enum value, its display label, and the per-item UI state (enabled, visible, tooltip)
 * that filter callbacks change at run time. Each setter stores the value and raises a change
 * notification by property name, even when the value is unchanged, so bound list entries update as
 * soon as a filter runs. Items start enabled and visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENSAVIO.Common.UI.Controls
{
	public class EnumSelectorItem:ViewModelCore
	{
		private string _description;
		private object _value;
		private bool _isEnabled=true;
		private string _tooltip;
		private bool _isVisible=true;

		public EnumSelectorItem() { }
		/// <summary>
		/// EnumSelector calls this with the boxed enum value and its resolved label.
		/// </summary>
		public EnumSelectorItem(object value,string description)
		{
			Description=description;
			Value=value;
		}

		/// <summary>
		/// The string to show as the label on the UI.
		/// </summary>
		public string Description
		{
			get => _description;
			set
			{
				_description=value;
				NotifyPropertyChanged(nameof(Description));
			}
		}

		/// <summary>
		/// The actual value to assign.
		/// </summary>
		public object Value
		{
			get => _value;
			set
			{
				_value=value;
				NotifyPropertyChanged(nameof(Value));
			}
		}

		/// <summary>
		/// Allows the item to be enabled or disabled in the UI.
		/// </summary>
		public bool IsEnabled
		{
			get => _isEnabled;
			set
			{
				_isEnabled=value;
				NotifyPropertyChanged(nameof(IsEnabled));
			}
		}

		/// <summary>
		/// An optional string to show as a tooltip in the UI.
		/// </summary>
		public string Tooltip
		{
			get => _tooltip;
			set
			{
				_tooltip=value;
				NotifyPropertyChanged(nameof(Tooltip));
			}
		}

		/// <summary>
		/// Allows us to hide this item if we need to.
		/// </summary>
		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				_isVisible=value;
				NotifyPropertyChanged(nameof(IsVisible));
			}
		}
	}
}
