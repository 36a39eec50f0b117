/*
 * A text box for a date and time with a button that opens DateTimePickerDialog. Typed text is
 * read on Enter or when focus leaves, as an absolute date or a relative entry such as T-1@0800;
 * text that is not a date, or falls outside MinDate..MaxDate, leaves the selection unchanged and
 * IsInputValid false. Each change of SelectedDateTime raises SelectedDateChanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENSAVIO.Common.UI.Controls
{
    public class DateTimePickerTextBox : UserControl
    {
        private const string DISPLAY_FORMAT = "MM/dd/yyyy HH:mm";

        public static readonly DependencyProperty SelectedDateTimeProperty = DependencyProperty.Register(
            nameof(SelectedDateTime), typeof(DateTime?), typeof(DateTimePickerTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _selectedDateTimeChanged));

        private readonly TextBox _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        public DateTimePickerTextBox()
        {
            var button = new Button { Content = "...", Width = 24, Margin = new Thickness(2, 0, 0, 0) };
            button.Click += (s, e) => {
                var picked = DateTimePickerDialog.ShowPicker(Window.GetWindow(this), SelectedDateTime, MinDate, MaxDate);
                if (picked != null) SelectedDateTime = picked;
            };
            _text.LostFocus += (s, e) => _readText();
            _text.KeyDown += (s, e) => { if (e.Key == Key.Enter) _readText(); };
            DockPanel.SetDock(button, Dock.Right);
            var panel = new DockPanel();
            panel.Children.Add(button);
            panel.Children.Add(_text);
            Content = panel;
        }

        public event EventHandler<DateChangedEventArgs> SelectedDateChanged;

        public DateTime? SelectedDateTime
        {
            get => (DateTime?)GetValue(SelectedDateTimeProperty);
            set => SetValue(SelectedDateTimeProperty, value);
        }

        public DateTime? MinDate { get; set; }

        public DateTime? MaxDate { get; set; }

        /// <summary>
        /// True when the box is empty or holds a date within MinDate..MaxDate.
        /// </summary>
        public bool IsInputValid => string.IsNullOrWhiteSpace(_text.Text) || _tryRead(out _);

        private bool _tryRead(out DateTime value)
            => DateFunctions.TryParseAbsoluteOrRelative(_text.Text.Trim(), out value)
               && (MinDate == null || value >= MinDate) && (MaxDate == null || value <= MaxDate);

        private void _readText()
        {
            if (string.IsNullOrWhiteSpace(_text.Text)) SelectedDateTime = null;
            else if (_tryRead(out var value)) SelectedDateTime = value;
        }

        private static void _selectedDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (DateTimePickerTextBox)d;
            var value = (DateTime?)e.NewValue;
            box._text.Text = value?.ToString(DISPLAY_FORMAT, CultureInfo.InvariantCulture) ?? "";
            box.SelectedDateChanged?.Invoke(box, new DateChangedEventArgs((DateTime?)e.OldValue, value));
        }
    }
}
