/*
 * Attached properties that show or collapse an element by comparing its numeric Binding value with
 * a threshold. Only a change of Binding re-evaluates, so changing a threshold alone has no effect
 * until Binding next changes. The target must be a UIElement, or the cast throws.
 */
using System.Windows;

namespace EAndMWPF.Behaviors
{
	public class ConditionalVisibility : DependencyObject
	{
		public static readonly DependencyProperty BindingProperty =
			DependencyProperty.RegisterAttached("Binding", typeof(double), typeof(ConditionalVisibility),
				new PropertyMetadata(0.0, _handleBoundValueChanged));
		public static readonly DependencyProperty ValueLargerOrEqualProperty =
			DependencyProperty.RegisterAttached("ValueLargerOrEqual", typeof(double), typeof(ConditionalVisibility),
				new FrameworkPropertyMetadata(0.0));
		public static readonly DependencyProperty ValueSmallerThanProperty =
			DependencyProperty.RegisterAttached("ValueSmallerThan", typeof(double), typeof(ConditionalVisibility),
				new PropertyMetadata(0.0));

		public static double GetBinding(DependencyObject obj) => (double)obj.GetValue(BindingProperty);
		public static double GetValueLargerOrEqual(DependencyObject obj) =>(double)obj.GetValue(ValueLargerOrEqualProperty);
		public static double GetValueSmallerThan(DependencyObject obj) => (double)obj.GetValue(ValueSmallerThanProperty);
		public static void SetBinding(DependencyObject obj, double value) => obj.SetValue(BindingProperty, value);
		public static void SetValueLargerOrEqual(DependencyObject obj, double value) => obj.SetValue(ValueLargerOrEqualProperty, value);
		public static void SetValueSmallerThan(DependencyObject obj, double value) => obj.SetValue(ValueSmallerThanProperty, value);
		static void _handleBoundValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			double boundValue = GetBinding(d);
			double testLarge = GetValueLargerOrEqual(d);
			// Zero means a threshold is unset. A nonzero ValueLargerOrEqual wins; otherwise a
			// nonzero ValueSmallerThan is used; with both zero, Visibility is left as it is. With
			// ValueLargerOrEqual 600, a Binding of 450 collapses the element and 800 shows it.
			if (testLarge != 0)
				((UIElement)d).Visibility = boundValue >= testLarge ? Visibility.Visible : Visibility.Collapsed;
			else
			{
				double testSmall = GetValueSmallerThan(d);
				if (testSmall != 0)
					((UIElement)d).Visibility = boundValue < testSmall ? Visibility.Visible : Visibility.Collapsed;
			}
		}
	}
}
