/*
 * Stand-in for Telerik UI for WPF: a numeric up-down editor, on WPF's TextBox, with a nullable
 * double Value shown as text and ValueChanged raised with the new value.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadNumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double?), typeof(RadNumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _valueChanged));

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Minimum is only stored: this stub never holds Value to it, unlike Telerik's control,
        /// which keeps Value between Minimum and Maximum.
        /// </summary>
        public double Minimum { get; set; } = double.MinValue;
        public int NumberDecimalDigits { get; set; } = 2;

        public event RadRangeBaseValueChangedEventHandler ValueChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (string.IsNullOrWhiteSpace(Text)) Value = null;
            else if (double.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var v)) Value = v;
        }

        private static void _valueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (RadNumericUpDown)d;
            var text = ((double?)e.NewValue)?.ToString("N" + box.NumberDecimalDigits, CultureInfo.CurrentCulture) ?? "";
            if (box.Text != text && !(double.TryParse(box.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var cur) && cur == (double?)e.NewValue)) box.Text = text;
            box.ValueChanged?.Invoke(box, new RadRangeBaseValueChangedEventArgs((double?)e.NewValue));
        }
    }
}
