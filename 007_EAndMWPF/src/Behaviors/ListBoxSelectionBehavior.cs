/*
 * Attached NoEmptySelection flag that stops a Selector from being left with nothing selected by
 * putting back the item just removed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EAndMWPF.Behaviors
{
	public class ListBoxSelectionBehavior
	{
		public static readonly DependencyProperty NoEmptySelectionProperty = DependencyProperty.RegisterAttached("NoEmptySelection", typeof(bool), typeof(ListBoxSelectionBehavior), new PropertyMetadata(false, _onNoEmptySelectionChanged));

		public static bool GetNoEmptySelection(Selector obj) => (bool)obj.GetValue(NoEmptySelectionProperty);
		public static void SetNoEmptySelection(Selector obj, bool value) => obj.SetValue(NoEmptySelectionProperty, value);
		static void _handleSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var lb = (Selector)sender;
			// The item is restored only when the selection became empty, items remain and
			// something was removed, so an emptied list stays empty. Setting SelectedItem raises
			// SelectionChanged again, and that call stops here because SelectedIndex is no longer
			// -1.
			if (lb.SelectedIndex == -1 && lb.Items.Count > 0 && e.RemovedItems.Count > 0)
				lb.SelectedItem = e.RemovedItems[0];
		}

		static void _onNoEmptySelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var listBox = d as Selector;
			if (listBox == null)
				return;
			if (GetNoEmptySelection(listBox))
				listBox.SelectionChanged += _handleSelectionChanged;
			else
				listBox.SelectionChanged -= _handleSelectionChanged;
		}
	}
}
