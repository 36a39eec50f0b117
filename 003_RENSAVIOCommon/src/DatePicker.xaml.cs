/*
 * A date field made of a text box and a button, exposing a nullable Value that binds two-way by
 * default. Typed text that parses as a date sets Value; a new Value rewrites the box as
 * MM/dd/yyyy; the button opens DateDialog and copies its day back on OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RENSAVIO.Common
{
    /// <summary>
    /// Interaction logic for DatePicker.xaml
    /// </summary>
    public partial class DatePicker : UserControl
    {
        public static readonly System.Windows.DependencyProperty ValueProperty = System.Windows.DependencyProperty.Register("Value", typeof(System.Nullable<System.DateTime>), typeof(DatePicker), new System.Windows.FrameworkPropertyMetadata(null, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new System.Windows.PropertyChangedCallback(OnValuePropertyChanged)));

        public System.Nullable<System.DateTime> Value
        {
            get
            {
                return ((System.Nullable<System.DateTime>)(this.GetValue(ValueProperty)));
            }
            set
            {
                this.SetValue(ValueProperty, value);
            }
        }

        public DatePicker()
        {
            InitializeComponent();
            ValueBox.TextChanged += new TextChangedEventHandler(ValueBox_TextChanged);
        }

        private static void OnValuePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {

            String dateAsString = null;

            if (e.NewValue != null)
            {
                dateAsString = ((System.Nullable<System.DateTime>)e.NewValue).Value.ToString("MM/dd/yyyy");
            }

            DatePicker datePicker = ((DatePicker)(source));

            //Remove the event handler that updates the base value as we will update it from here
            datePicker.ValueBox.TextChanged -= datePicker.ValueBox_TextChanged;
            datePicker.ValueBox.Text = dateAsString;
            //re-add the event handler
            datePicker.ValueBox.TextChanged += datePicker.ValueBox_TextChanged;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DateDialog picker = new DateDialog();
            System.Nullable<System.DateTime> dt = Value;

            // With no Value yet, the dialog opens on the host's current date.
            picker.Value = (dt == null) ? VueCentric.Context.Session.HostDateTime : dt.Value;

            // The owner lets the dialog center over the window holding this control.
            picker.Owner = Window.GetWindow(this);

            if (picker.ShowDialog() == true)
            {
                Value = picker.Value;
            }
        }

        private void ValueBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            DateTime parsedDate;
            // Text that fails to parse, including an emptied box, leaves Value as it was; it never
            // becomes null from typing.
            bool success = DateTime.TryParse(((TextBox)sender).Text, out parsedDate);
            if (success)
            {
                Value = parsedDate;
            }
        }

    }
}
