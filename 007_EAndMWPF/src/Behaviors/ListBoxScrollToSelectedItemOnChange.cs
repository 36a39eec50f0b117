/*
 * Attached Enable flag that makes a ListBox scroll its newly selected item into view on every
 * selection change.
 */
using System.Windows;
using System.Windows.Controls;

namespace EAndMWPF.Behaviors
{
	public class ListBoxScrollToSelectedItemOnChange
	{
		public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(ListBoxScrollToSelectedItemOnChange), new PropertyMetadata(false, _handleAttachChange));

		public static bool GetEnable(ListBox obj) => (bool)obj.GetValue(EnableProperty);
		public static void SetEnable(ListBox obj, bool value) => obj.SetValue(EnableProperty, value);
		static void _handleAttachChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var listBox = (ListBox)d;
			// The callback runs only when the value changes, so true adds the shared static
			// handler once and false removes it. No per-list state is kept.
			var isEnabled = (bool)e.NewValue;
			if (isEnabled)
				listBox.SelectionChanged += _handleSelectionChanged;
			else
				listBox.SelectionChanged -= _handleSelectionChanged;
		}
		static void _handleSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var listBox = (ListBox)sender;
			// A cleared selection has nothing to scroll to.
			if (listBox.SelectedItem == null)
				return;
			listBox.ScrollIntoView(listBox.SelectedItem);
		}
	}
}
