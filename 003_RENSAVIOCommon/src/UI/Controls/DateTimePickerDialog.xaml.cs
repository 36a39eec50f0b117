/*
 * Shows a modal date-and-time picker that keeps one selected instant in Value. The calendar, the
 * hour list and the minute list all bind to this window as DataContext and write back through
 * CalendarValue, SelectedHour and SelectedMinute, and each of these rebuilds Value. When a minimum
 * or maximum is given, Value is clamped and the hour and minute lists are rebuilt for the chosen
 * day, so only times inside the range can be picked. Several flags stop the feedback loops that
 * this two-way binding creates. Callers normally use ShowPicker, which returns the chosen Value,
 * or null on cancel.
 */
namespace RENSAVIO.Common.UI.Controls
{
    using System.Windows.Controls.Primitives;
    using RENSAVIO.Common.Extensions;
    using RENSAVIO.Common.Service.Logging;
    using RENSAVIO.Common.Util;
    using RENSAVIO.Common.VueCentric;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for DateTimePickerDialog.xaml
    /// </summary>
    public partial class DateTimePickerDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// One entry in an hour or minute list: Value is the number used to build times, and
        /// Display is the text the ListBox shows. Entries are compared by Value throughout the
        /// dialog, never by reference.
        /// </summary>
        [DebuggerDisplay("{Display}")]
        public class TimeModel
        {
            /// <summary>
            /// Private, so entries are only made through Hour and Minute, which keep Display in
            /// step with Value.
            /// </summary>
            private TimeModel() { }
            public string Display { get; set; }

            public int Value { get; set; }

            /// <summary>
            /// Two-digit text, e.g. 7 shows as 07.
            /// </summary>
            public static TimeModel Hour(int value) => new TimeModel { Value = value, Display = $"{value:00}" };

            /// <summary>
            /// Lets a selection be passed straight into DateTime constructors; a null selection
            /// counts as 0, so an unselected hour or minute becomes 00.
            /// </summary>
            public static implicit operator int(TimeModel tm) => tm?.Value ?? 0;

            /// <summary>
            /// Minute text carries a leading colon, e.g. 5 shows as :05, so the two lists read like
            /// a clock side by side.
            /// </summary>
            public static TimeModel Minute(int value) => new TimeModel { Value = value, Display = $":{value:00}" };
        }

        /// <summary>
        /// Bounds that every hour and minute step is clamped into; a step of 24 or 60 leaves only 0
        /// in the full lists.
        /// </summary>
        public const int HOUR_INTERVAL_MIN = 1;
        public const int HOUR_INTERVAL_MAX = 24;
        public const int MINUTE_INTERVAL_MIN = 1;
        public const int MINUTE_INTERVAL_MAX = 60;

        private DateTime _calendarValue;
        /// <summary>
        /// True when a min or max bound exists; it decides whether Value clamps the full instant
        /// and rebuilds the lists, or only clamps the date.
        /// </summary>
        private bool _constrainTimeValues = false;
        private int _hourInterval = HOUR_INTERVAL_MIN;
        private DateTime? _maxDT = null;
        private DateTime? _minDT = null;
        private int _minuteInterval = MINUTE_INTERVAL_MIN;
        /// <summary>
        /// Set while SelectedHour rebuilds the lists, so a selection change raised during that
        /// rebuild does not start another rebuild.
        /// </summary>
        private bool _reentrant = false;
        /// <summary>
        /// True only while a list is being replaced, so the selection setters accept the write the
        /// ListBox makes even when the value looks unchanged.
        /// </summary>
        private bool _resettingCollection = false;
        private TimeModel _selectedHour;
        private TimeModel _selectedMinute;
        private ObservableCollection<TimeModel> _selectableHours = new ObservableCollection<TimeModel>();
        private ObservableCollection<TimeModel> _selectableMinutes = new ObservableCollection<TimeModel>();
        private bool _showMidnightButton;
        private bool _showNowButton;
        private bool _showTodayButton;
        private string _timeValue;
        /// <summary>
        /// True during Now_Click, so the setters keep the host minute and leave _value as that
        /// click set it.
        /// </summary>
        private bool _updatingFromNowClick;
        private DateTime _value;

        /// <summary>
        /// Unbounded picker that starts at the host time. The full lists are filled before
        /// InitializeComponent so the ListBoxes bind to populated collections, and the calendar
        /// cannot browse past today.
        /// </summary>
        public DateTimePickerDialog()
        {
            _fillAllHourMinuteOptions();
            DataContext = this;
            InitializeComponent();

            Calendar.DisplayDateEnd = HostDT.Date;
            PreviewMouseUp += DateTimeDialog_PreviewMouseUp;

            // Because _value starts at its default, this always differs and runs the setter; with
            // no bounds, no clamping applies.
            Value = HostDT;

            // Selects the list entries nearest the start time; with a step of 1 these are exact.
            _setSelectedHourMinuteBasedOnValue();
        }

        /// <summary>
        /// Bounded picker. Steps outside 1–24 hours and 1–60 minutes are clamped, e.g. a minute
        /// step of 0 becomes 1. The fields are set before InitializeComponent so the first binding
        /// reads see them.
        /// </summary>
        public DateTimePickerDialog(DateTime? selectedDate, DateTime? minDate, DateTime? maxDate, int hourInterval = HOUR_INTERVAL_MIN, int minuteInterval = MINUTE_INTERVAL_MIN)
        {
            _minDT = minDate;
            _maxDT = maxDate;
            _hourInterval = hourInterval.Clamp(HOUR_INTERVAL_MIN, HOUR_INTERVAL_MAX);
            _minuteInterval = minuteInterval.Clamp(MINUTE_INTERVAL_MIN, MINUTE_INTERVAL_MAX);

            DataContext = this;
            InitializeComponent();

            // A null bound leaves that side of the calendar open.
            Calendar.DisplayDateStart = minDate;
            Calendar.DisplayDateEnd = maxDate;

            PreviewMouseUp += DateTimeDialog_PreviewMouseUp;

            // Either bound alone is enough to turn on range handling.
            _constrainTimeValues = minDate != null || maxDate != null;
            _setButtonVisibilitiesForDate();

            // The first assignment always changes the default _value, so when bounded the setter
            // builds the lists for that day and picks the nearest hour. Because the old value is
            // DateTime.MinValue, the target minute is the new value's own minute.
            Value = selectedDate ?? HostDT;
            _internalSetCalendarValue(_value);
            // Without bounds this fills the full lists, which start empty in this constructor.
            _buildSelectableTimeValues();

            _setSelectedHourMinuteBasedOnValue();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Date shown by the calendar. A new day keeps Value's hour and minute and moves Value to
        /// that day. Picking the same day again is ignored, so the time part of what the calendar
        /// sends never reaches Value.
        /// </summary>
        public DateTime CalendarValue
        {
            get => _calendarValue;
            set
            {
                if (_calendarValue.Date == value.Date)
                {
                    return;
                }

                _calendarValue = value;

                NotifyPropertyChanged(nameof(CalendarValue));
                // Value may clamp the result, and then writes its own date back through
                // _internalSetCalendarValue; e.g. a day past the maximum comes back as the maximum
                // day.
                Value = new DateTime(_calendarValue.Year, _calendarValue.Month, _calendarValue.Day, Value.Hour, Value.Minute, 0);
            }
        }

        /// <summary>
        /// Changing the flag only rebuilds the lists; Value is not re-clamped until it next
        /// changes.
        /// </summary>
        public bool ConstrainTimeValues
        {
            get => _constrainTimeValues;
            set
            {
                if (_constrainTimeValues == value)
                {
                    return;
                }

                _constrainTimeValues = value;

                NotifyPropertyChanged(nameof(ConstrainTimeValues));
                _buildSelectableTimeValues();
            }
        }

        /// <summary>
        /// Out-of-range steps are clamped, and the lists are rebuilt on every set, even when the
        /// value is unchanged.
        /// </summary>
        public int HourInterval
        {
            get => _hourInterval;
            set
            {
                _hourInterval = value.Clamp(HOUR_INTERVAL_MIN, HOUR_INTERVAL_MAX);

                NotifyPropertyChanged(nameof(HourInterval));
                _buildSelectableTimeValues();
            }
        }

        public int MinuteInterval
        {
            get => _minuteInterval;
            set
            {
                _minuteInterval = value.Clamp(MINUTE_INTERVAL_MIN, MINUTE_INTERVAL_MAX);

                NotifyPropertyChanged(nameof(MinuteInterval));
                _buildSelectableTimeValues();
            }
        }

        /// <summary>
        /// The change is raised with _resettingCollection set, so a SelectedHour write the ListBox
        /// makes while switching sources is not skipped by the equality check.
        /// </summary>
        public ObservableCollection<TimeModel> SelectableHours
        {
            get => _selectableHours;
            set
            {
                try
                {
                    _resettingCollection = true;
                    _selectableHours = value;
                    NotifyPropertyChanged(nameof(SelectableHours));
                }
                finally
                {
                    _resettingCollection = false;
                }
            }
        }

        public ObservableCollection<TimeModel> SelectableMinutes
        {
            get => _selectableMinutes;
            set
            {
                try
                {
                    _resettingCollection = true;
                    _selectableMinutes = value;
                    NotifyPropertyChanged(nameof(SelectableMinutes));
                }
                finally
                {
                    _resettingCollection = false;
                }
            }
        }

        /// <summary>
        /// Hour chosen in the list. It writes Value from this hour and the current minute, and
        /// picks the first minute when none is chosen yet. When bounded, the minute list depends on
        /// the hour on the min or max day, so the lists are rebuilt and _value is set directly from
        /// the resulting selections, without another pass through the Value setter.
        /// </summary>
        public TimeModel SelectedHour
        {
            get => _selectedHour;
            set
            {
                // Entries are compared by Value because rebuilt lists hold new instances for the
                // same hours.
                if (!_resettingCollection && _selectedHour?.Value == value?.Value)
                {
                    return;
                }

                _selectedHour = value;

                if (value != null && SelectedMinute == null && SelectableMinutes?.Count > 0)
                {
                    _internalSetSelectedMinute(SelectableMinutes.First());
                }

                // Goes through the Value setter, so on a bounded picker the time is clamped first;
                // e.g. hour 6, when the minimum is 08:30 on that day, gives 08:30.
                _applyValueBasedOnSelectedHourMinute();

                if (ConstrainTimeValues && !_reentrant)
                {
                    try
                    {
                        _reentrant = true;

                        _buildSelectableTimeValues();

                        if (!_updatingFromNowClick)
                        {
                            // Reads the selections again because the rebuild may have moved them
                            // to the first or last entry.
                            _value = new DateTime(_value.Year, _value.Month, _value.Day, SelectedHour, SelectedMinute, 0);
                            NotifyPropertyChanged(nameof(Value));
                            _updateTimeDisplay();
                        }
                    }
                    finally
                    {
                        _reentrant = false;
                    }
                }

                NotifyPropertyChanged(nameof(SelectedHour));
            }
        }

        /// <summary>
        /// Minute chosen in the list. Value is only updated once an hour exists, so a minute picked
        /// before any hour is stored without moving Value.
        /// </summary>
        public TimeModel SelectedMinute
        {
            get => _selectedMinute;
            set
            {
                if (!_resettingCollection && _selectedMinute?.Value == value?.Value)
                {
                    return;
                }

                _selectedMinute = value;

                NotifyPropertyChanged(nameof(SelectedMinute));

                if (SelectedHour != null)
                {
                    _applyValueBasedOnSelectedHourMinute();
                }
            }
        }

        public bool ShowMidnightButton
        {
            get => _showMidnightButton;
            protected set
            {
                _showMidnightButton = value;
                NotifyPropertyChanged(nameof(ShowMidnightButton));
            }
        }

        public bool ShowNowButton
        {
            get => _showNowButton;
            protected set
            {
                _showNowButton = value;
                NotifyPropertyChanged(nameof(ShowNowButton));
            }
        }

        public bool ShowTodayButton
        {
            get => _showTodayButton;
            protected set
            {
                _showTodayButton = value;
                NotifyPropertyChanged(nameof(ShowTodayButton));
            }
        }

        /// <summary>
        /// Text under the lists, kept in 24-hour HH:mm form by _updateTimeDisplay.
        /// </summary>
        public string TimeValue
        {
            get => _timeValue;
            set
            {
                _timeValue = value;
                NotifyPropertyChanged(nameof(TimeValue));
            }
        }

        /// <summary>
        /// Selected instant. When bounded, the whole instant is clamped to the range, e.g. 07:00 on
        /// the min day with a minimum of 08:30 becomes 08:30; when not bounded, only a change of
        /// day is checked. The calendar is then synced, and on a day change while bounded the lists
        /// and selections are rebuilt.
        /// </summary>
        public DateTime Value
        {
            get => _value;
            set
            {
                if (_value == value)
                {
                    return;
                }

                var oldValue = _value;
                // Decided on the incoming value before clamping, so a new date that clamps back to
                // the old day still triggers a rebuild.
                bool reloadSelectables = ConstrainTimeValues && oldValue.Date != value.Date;

                if (ConstrainTimeValues)
                {
                    _clamp(ref value);
                }
                else if (oldValue.Date != value.Date)
                {
                    // Only the day is checked here: a date before the minimum day becomes midnight
                    // of that day, and one after the maximum day becomes 23:59 on it. With no
                    // bounds, nothing changes.
                    _clampDate(ref value);
                }

                _value = value;

                _internalSetCalendarValue(_value.Date);

                if (reloadSelectables)
                {
                    _buildSelectableTimeValues();

                    // Nearest listed hour; e.g. target 10, when the list starts at 14, comes out
                    // as 14 because no earlier entry exists.
                    var hour = _nearestSelectableValue(SelectableHours, value.Hour);
                    _internalSetSelectedHour(hour);

                    var sh = SelectedHour;
                    // Target minute is the new minute on first assignment or during a Now click,
                    // and 0 when no hour could be selected. Otherwise it is the new minute if the
                    // hour stayed the same, 0 if the hour moved later, and 59 if it moved earlier.
                    // E.g. 10:30 moved to a day starting at 14:00 aims for minute 0; moved to a
                    // day ending at 09:45, it aims for 59, which gives 09:45.
                    var minuteValue = oldValue == DateTime.MinValue ? value.Minute : _updatingFromNowClick ? value.Minute : SelectedHour == null ? 0 : (sh == oldValue.Hour ? value.Minute : sh > oldValue.Hour ? 0 : 59);
                    var minute = _nearestSelectableValue(SelectableMinutes, minuteValue);

                    _internalSetSelectedMinute(minute);

                    // Rebuilt from the chosen entries through the implicit int conversion, so a
                    // null entry gives 0.
                    _value = new DateTime(_value.Year, _value.Month, _value.Day, hour, minute, 0);
                    _setButtonVisibilitiesForDate();
                }

                NotifyPropertyChanged(nameof(Value));
                _updateTimeDisplay();
            }
        }

        /// <summary>
        /// When ProgramContext.IsEhr is true, the time comes from the session's HostDateTime;
        /// otherwise it comes from the local clock.
        /// </summary>
        private DateTime HostDT => ProgramContext.IsEhr ? VueCentric.Context.Session.HostDateTime : DateTime.Now;

        /// <summary>
        /// Builds a bounded picker, shows it modally, and returns Value only when OK closed it;
        /// Cancel or closing the window returns null. Without an owner, the dialog is attached
        /// through AttachToProcessMainWindow.
        /// </summary>
        public static DateTime? ShowPicker(Window owner = null, DateTime? initialValue = null, DateTime? minDate = null, DateTime? maxDate = null, int hourInterval = HOUR_INTERVAL_MIN, int minuteInterval = MINUTE_INTERVAL_MIN)
        {
            var dlg = new DateTimePickerDialog(initialValue, minDate, maxDate, hourInterval, minuteInterval);

            if (owner != null)
            {
                dlg.Owner = owner;
            }
            else
            {
                dlg.AttachToProcessMainWindow();
            }

            dlg.ShowDialog();

            return dlg.DialogResult == true ? dlg.Value : (DateTime?)null;
        }

        /// <summary>
        /// Null selections count as 0 and seconds are dropped; the Value setter then clamps and
        /// syncs.
        /// </summary>
        private void _applyValueBasedOnSelectedHourMinute()
        {
            Value = new DateTime(Value.Year, Value.Month, Value.Day, SelectedHour, SelectedMinute, 0);
        }

        /// <summary>
        /// When unbounded, this fills the full stepped lists. When bounded, the lists for Value's
        /// day run from the range start to its end in steps of the interval, and the exact start
        /// and end are added when they fall off the step, so a bound itself can be picked; e.g.
        /// hours 7 to 20 with a step of 3 give 7, 9, 12, 15, 18, 20. The previous hour and minute
        /// are re-selected by value; if a value is gone, the last entry is selected on the max day
        /// and the first entry otherwise.
        /// </summary>
        private void _buildSelectableTimeValues()
        {
            if (!ConstrainTimeValues)
            {
                _fillAllHourMinuteOptions();
            }
            else
            {
                _getSelectableHourMinuteRanges(Value, out int hourStart, out int hourEnd, out int minuteStart, out int minuteEnd);

                TimeModel previousHour = SelectedHour;
                var availableHours = new ObservableCollection<TimeModel>();

                if (hourStart % HourInterval != 0)
                {
                    availableHours.Add(TimeModel.Hour(hourStart));
                    // Moves to the next multiple of the step, e.g. 7 with step 3 becomes 7 + 3 - 1
                    // = 9.
                    hourStart += HourInterval - (hourStart % HourInterval);
                }

                for (int i = hourStart; i <= hourEnd; i += HourInterval)
                {
                    availableHours.Add(TimeModel.Hour(i));
                }

                if (hourEnd % HourInterval != 0)
                {
                    availableHours.Add(TimeModel.Hour(hourEnd));
                }

                // The collection is replaced only when the values differ, so an unchanged list
                // keeps its existing ListBox items.
                if (!_sequenceEquals(SelectableHours, availableHours))
                {
                    SelectableHours = availableHours;
                }

                // Selects the instance from the new list, since the old instance may no longer be
                // in ItemsSource.
                if (previousHour != null)
                {
                    TimeModel targetHour = availableHours.FirstOrDefault(x => x.Value == previousHour.Value);

                    if (targetHour != null)
                    {
                        _internalSetSelectedHour(targetHour);
                    }
                    else if (_maxDT != null && Value.Date == _maxDT.Value.Date)
                    {
                        _internalSetSelectedHour(availableHours.Last());
                    }
                    else
                    {
                        _internalSetSelectedHour(availableHours.First());
                    }
                }

                // The minute list follows the same rules, but its bounds were computed from
                // Value's hour, not from the hour just re-selected.
                TimeModel previousMinute = SelectedMinute;
                var availableMinutes = new ObservableCollection<TimeModel>();

                if (minuteStart % MinuteInterval != 0)
                {
                    availableMinutes.Add(TimeModel.Minute(minuteStart));
                    minuteStart += MinuteInterval - (minuteStart % MinuteInterval);
                }

                for (int i = minuteStart; i <= minuteEnd; i += MinuteInterval)
                {
                    availableMinutes.Add(TimeModel.Minute(i));
                }

                if (minuteEnd % MinuteInterval != 0)
                {
                    availableMinutes.Add(TimeModel.Minute(minuteEnd));
                }

                if (!_sequenceEquals(SelectableMinutes, availableMinutes))
                {
                    SelectableMinutes = availableMinutes;
                }

                if (previousMinute != null)
                {
                    TimeModel targetMinute = availableMinutes.FirstOrDefault(x => x.Value == previousMinute.Value);

                    if (targetMinute != null)
                    {
                        _internalSetSelectedMinute(targetMinute);
                    }
                    else if (_maxDT != null && Value.Date == _maxDT.Value.Date)
                    {
                        _internalSetSelectedMinute(availableMinutes.Last());
                    }
                    else
                    {
                        _internalSetSelectedMinute(availableMinutes.First());
                    }
                }
            }
        }

        /// <summary>
        /// Moves dt to the exact min or max instant when it falls outside the range, and reports
        /// whether it moved; the max is only checked when dt is not below the min.
        /// </summary>
        private bool _clamp(ref DateTime dt)
        {
            if (_minDT != null && dt < _minDT.Value)
            {
                dt = _minDT.Value;
            }
            else if (_maxDT != null && dt > _maxDT.Value)
            {
                dt = _maxDT.Value;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares days only. A day before the minimum becomes midnight of the minimum day, not
        /// the minimum time, and a day after the maximum becomes 23:59 of the maximum day. Returns
        /// whether dt moved.
        /// </summary>
        private bool _clampDate(ref DateTime dt)
        {
            if (_minDT != null && dt.Date < _minDT.Value.Date)
            {
                dt = _minDT.Value.Date;
            }
            else if (_maxDT != null && dt.Date > _maxDT.Value.Date)
            {
                dt = new DateTime(_maxDT.Value.Year, _maxDT.Value.Month, _maxDT.Value.Day, 23, 59, 0);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the unbounded lists with every step from 0; e.g. a minute step of 15 gives :00,
        /// :15, :30, :45, and an hour step of 5 gives 00, 05, 10, 15, 20. Previous selections are
        /// found again by value, and a value missing from the new list clears that selection.
        /// </summary>
        private void _fillAllHourMinuteOptions()
        {
            // Skips the rebuild when both lists already hold the entries expected for the current
            // steps.
            if ((SelectableHours != null) && SelectableHours.Count == ((HOUR_INTERVAL_MAX + HourInterval - 1) / HourInterval) &&
                SelectableHours.Select((x, i) => x?.Value == i * HourInterval).All(ok => ok) &&
                (SelectableMinutes != null) && SelectableMinutes.Count == ((MINUTE_INTERVAL_MAX + MinuteInterval - 1) / MinuteInterval) &&
                SelectableMinutes.Select((x, i) => x?.Value == i * MinuteInterval).All(ok => ok))
            {
                return;
            }

            TimeModel previousHour = SelectedHour;
            TimeModel previousMinute = SelectedMinute;

            var hours = new ObservableCollection<TimeModel>();
            var minutes = new ObservableCollection<TimeModel>();

            for (int i = 0; i < HOUR_INTERVAL_MAX; i += HourInterval)
            {
                hours.Add(TimeModel.Hour(i));
            }

            for (int i = 0; i < MINUTE_INTERVAL_MAX; i += MinuteInterval)
            {
                minutes.Add(TimeModel.Minute(i));
            }

            SelectableHours = hours;
            SelectableMinutes = minutes;

            if (previousHour != null)
            {
                _internalSetSelectedHour(hours.FirstOrDefault(x => x.Value == previousHour.Value));
            }

            if (previousMinute != null)
            {
                _internalSetSelectedMinute(minutes.FirstOrDefault(x => x.Value == previousMinute.Value));
            }
        }

        /// <summary>
        /// The default ends are the last step at or below 23 and 59, e.g. step 3 gives hour 21 and
        /// step 15 gives minute 45. On the min or max day, the hour end moves to the bound's hour,
        /// and the minute end moves to the bound's minute only when dt is in that same hour; e.g.
        /// with a minimum of 08:30, dt at 08:10 starts minutes at 30, but dt at 09:10 starts them
        /// at 0.
        /// </summary>
        private void _getSelectableHourMinuteRanges(DateTime dt, out int hourStart, out int hourEnd, out int minuteStart, out int minuteEnd)
        {
            hourStart = 0;
            hourEnd = 23 - 23 % HourInterval;
            minuteStart = 0;
            minuteEnd = 59 - 59 % MinuteInterval;

            if (_minDT != null && dt.Date == _minDT.Value.Date)
            {
                hourStart = _minDT.Value.Hour;

                if (_minDT.Value.Hour == dt.Hour)
                {
                    minuteStart = _minDT.Value.Minute;
                }
            }

            if (_maxDT != null && dt.Date == _maxDT.Value.Date)
            {
                hourEnd = _maxDT.Value.Hour;

                if (_maxDT.Value.Hour == dt.Hour)
                {
                    minuteEnd = _maxDT.Value.Minute;
                }
            }
        }

        /// <summary>
        /// Stores and notifies without the setter logic, so these bookkeeping updates do not
        /// recompute Value or rebuild the lists.
        /// </summary>
        private void _internalSetCalendarValue(DateTime value)
        {
            _calendarValue = value;
            NotifyPropertyChanged(nameof(CalendarValue));
        }

        /// <summary>
        /// Same bypass for the hour selection; null is accepted and clears it.
        /// </summary>
        private void _internalSetSelectedHour(TimeModel value)
        {
            _selectedHour = value;
            NotifyPropertyChanged(nameof(SelectedHour));
        }

        private void _internalSetSelectedMinute(TimeModel value)
        {
            _selectedMinute = value;
            NotifyPropertyChanged(nameof(SelectedMinute));
        }

        /// <summary>
        /// An exact match wins. Otherwise the list is walked in order, keeping the last entry below
        /// the target; at the first entry above it, that entry wins when it is no farther away, so
        /// ties go up. E.g. with 0, 15, 30, 45: target 20 gives 15, target 25 gives 30 and target
        /// 50 gives 45. An empty list gives null.
        /// </summary>
        private TimeModel _nearestSelectableValue(System.Collections.Generic.IEnumerable<TimeModel> options, int targetValue)
        {
            TimeModel first = options.FirstOrDefault(x => x.Value == targetValue);

            if (first != null)
            {
                return first;
            }

            TimeModel closest = null;

            foreach (var item in options)
            {
                if (item.Value > targetValue)
                {
                    if (Math.Abs(item.Value - targetValue) <= Math.Abs((closest?.Value ?? 0) - targetValue))
                    {
                        closest = item;
                    }

                    break;
                }

                closest = item;
            }

            return closest ?? options.FirstOrDefault();
        }

        /// <summary>
        /// Compares two lists by count and then by element Value in order; two null lists are
        /// equal, and a null element only matches a null element.
        /// </summary>
        private bool _sequenceEquals(System.Collections.Generic.IEnumerable<TimeModel> a, System.Collections.Generic.IEnumerable<TimeModel> b)
        {
            if (a == null)
            {
                return b == null;
            }

            if (b == null)
            {
                return false;
            }

            if (a.Count() != b.Count())
            {
                return false;
            }

            for (int i = 0; i < a.Count(); i++)
            {
                var previousElement = a.ElementAt(i);
                var element        = b.ElementAt(i);

                if (previousElement == null)
                {
                    if (element != null)
                    {
                        return false;
                    }
                }
                else
                {
                    if (element == null)
                    {
                        return false;
                    }

                    if (previousElement.Value != element.Value)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// When unbounded, all three shortcuts are shown. When bounded and the minimum falls on
        /// Value's day, Now needs the minimum to be at or before host time, and Today needs the
        /// minimum's day to be at or before the host day. A maximum also requires its day to be on
        /// or after the host day for Today, and shows Midnight only when its day is after the host
        /// day.
        /// </summary>
        private void _setButtonVisibilitiesForDate()
        {
            if (!ConstrainTimeValues)
            {
                ShowNowButton = ShowTodayButton = ShowMidnightButton = true;
            }
            else
            {
                var hostDT = HostDT;

                bool showNowBtn = true;
                bool showTodayBtn = true;
                bool showMidnightBtn = true;

                if (_minDT != null && _minDT.Value.Date == Value.Date)
                {
                    showNowBtn = _minDT.Value <= hostDT;
                    showTodayBtn = _minDT.Value.Date <= hostDT.Date;
                }

                if (_maxDT != null)
                {
                    showTodayBtn = showTodayBtn && _maxDT.Value.Date >= hostDT.Date;
                    showMidnightBtn = _maxDT.Value.Date > hostDT.Date;
                }

                ShowMidnightButton = showMidnightBtn;
                ShowNowButton = showNowBtn;
                ShowTodayButton = showTodayBtn;
            }
        }

        /// <summary>
        /// Selects the nearest listed hour and minute for Value without changing Value.
        /// </summary>
        private void _setSelectedHourMinuteBasedOnValue()
        {
            _internalSetSelectedHour(_nearestSelectableValue(SelectableHours, Value.Hour));
            _internalSetSelectedMinute(_nearestSelectableValue(SelectableMinutes, Value.Minute));
        }

        /// <summary>
        /// Skipped while no hour is selected, except during Now_Click, which clears the selections
        /// afterwards; the text is always 24-hour.
        /// </summary>
        private void _updateTimeDisplay()
        {
            if (!_updatingFromNowClick && (SelectedHour == null))
            {
                return;
            }

            TimeValue = $"{Value:HH:mm}";
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Releases mouse capture still held by the calendar's CalendarItem after a click on it, so
        /// the next click, such as on OK, reaches its control at once instead of first ending the
        /// capture.
        /// </summary>
        private void DateTimeDialog_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Mouse.Captured is CalendarItem)
            {
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// Moves to 23:59 on the current day through the Value setter, so range clamping applies;
        /// failures are logged rather than thrown.
        /// </summary>
        private void Midnight_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Value = new DateTime(Value.Year, Value.Month, Value.Day, 23, 59, 0);
                _setSelectedHourMinuteBasedOnValue();
            }
            catch (Exception ex)
            {
                LogService.Error(ex);
            }
        }

        private void NotifyPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Jumps to the host date and time, to the minute. The flag makes the Value setter keep the
        /// host minute when it rebuilds, and stops a SelectedHour change during this click from
        /// overwriting _value. Afterwards both list selections are cleared while Value keeps the
        /// host time. Failures are logged, and the flag is always reset.
        /// </summary>
        private void Now_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _updatingFromNowClick = true;

                var hostDT = HostDT;

                _internalSetCalendarValue(hostDT.Date);
                Value = new DateTime(hostDT.Year, hostDT.Month, hostDT.Day, hostDT.Hour, hostDT.Minute, 0);

                _internalSetSelectedHour(null);
                _internalSetSelectedMinute(null);
            }
            catch (Exception ex)
            {
                LogService.Error(ex);
            }
            finally
            {
                _updatingFromNowClick = false;
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Shared by both lists: scrolls the selection into view, or the first entry when nothing
        /// is selected, e.g. after a rebuild cleared the selection.
        /// </summary>
        private void TimeUnitSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ListBox listBox) || (listBox.Items.Count == 0))
            {
                return;
            }

            if (listBox.SelectedItem == null)
            {
                listBox.ScrollIntoView(listBox.Items[0]);
            }
            else
            {
                listBox.ScrollIntoView(listBox.SelectedItem);
            }
        }

        /// <summary>
        /// Keeps the selected hour and minute and moves to the host day; a missing selection counts
        /// as 0, and the Value setter clamps the result.
        /// </summary>
        private void Today_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var hostDT = HostDT;

                _internalSetCalendarValue(hostDT.Date);
                Value = new DateTime(hostDT.Year, hostDT.Month, hostDT.Day, SelectedHour, SelectedMinute, 0);
            }
            catch (Exception ex)
            {
                LogService.Error(ex);
            }
        }
    }
}
