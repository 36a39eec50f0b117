/*
 * A modal window for choosing one calendar day with no time of day, whose calendar and text box
 * bind to its own Value and TimeValue. Setting Value drops the time, clears the typed text and
 * scrolls the calendar to it. OK then applies a typed "T" or "T-n" against the host date,
 * otherwise keeps the calendar pick, and returns true so the caller can read Value.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace RENSAVIO.Common
{
    /// <summary>
    /// Interaction logic for DateDialog.xaml
    /// </summary>
    public partial class DateDialog : Window, INotifyPropertyChanged
    {
        private DateTime _value;
        private String _timeValue;
        
        public DateDialog()
        {
            // The XAML's Value and TimeValue bindings resolve against this window itself.
            DataContext = this;
            InitializeComponent();
            // Calendar navigation stops at today's local date, so future days cannot be picked
            // from it.
            Calendar.DisplayDateEnd = DateTime.Today;
            this.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(DateDialog_PreviewMouseUp);
        }

        void DateDialog_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //This allows clicks on the year number, which opens a scroller.
            if (System.Windows.Input.Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
            {
                System.Windows.Input.Mouse.Capture(null);
            }
        }

        public DateTime Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = new DateTime(value.Year, value.Month, value.Day);
                // Clearing the typed text on every new date means OK uses the latest calendar pick
                // unless text is typed again afterwards.
                TimeValue = "";
                NotifyPropertyChanged("Value");
                if (Calendar != null)
                {
                    Calendar.DisplayDate = Value;
                }
            }
        }

        public String TimeValue
        {
            get
            {
                return _timeValue;
            }
            set
            {
                _timeValue = value;
                NotifyPropertyChanged("TimeValue");
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            //if the user typed in some specific time, try to use that
            //otherwise, just take the date they selected
            string tMod = (TimeValue ?? "").Trim().ToUpperInvariant();
            if (tMod.StartsWith("T"))
            {
                // Case and surrounding spaces are ignored and empty pieces are dropped, so "t - 3"
                // gives ["T","3"], three days before the host date; "T" alone gives the host date;
                // "T+2" or "TODAY" leave words[0] not equal to "T" and the calendar pick stands.
                String[] words = tMod.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (tMod.Length > 0)
                {
                    words[0] = words[0].Trim();
                    if (words[0] == "T")
                    {
                        //user chose "T" so use today
                        Value = VueCentric.Context.Session.HostDateTime;

                        //check for T-X where X is a number
                        int subDays;
                        // A non-numeric count, as in "T-X", keeps the host date.
                        if (words.Length > 1 && Int32.TryParse(words[1].Trim(), out subDays))
                        {
                            Value = Value.AddDays(-subDays);
                        }
                    }
                }
            }

            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Now_Click(object sender, RoutedEventArgs e)
        {
            DateTime thisMinute = VueCentric.Context.Session.HostDateTime;
            Value = new DateTime(thisMinute.Year, thisMinute.Month, thisMinute.Day);
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion
    }
}
