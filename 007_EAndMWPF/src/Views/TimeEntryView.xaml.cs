/*
 * Modal dialog that asks for the total minutes for one E&M option and binds to itself as its data
 * context. ShowDialog creates it, picks an owner, blocks until it closes and returns the instance,
 * so the caller reads SelectedValue afterwards. OK closes only after the entry passes the minimum
 * check; Cancel closes with SelectedValue left at 0.
 */
using EAndMWPF.ViewModel;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.UI;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace EAndMWPF.Views
{
    public partial class TimeEntryView : Window, INotifyPropertyChanged
    {
        private ICommand _cancelCommand;
        private string _emOptionText;
        private ICommand _okCommand;
        private double _totalTime;
        
        /// <summary>
        /// Lowest accepted minutes. The main constructor always replaces the default of 1 with the
        /// option's interval.
        /// </summary>
        public double Interval { get; set; } = 1;

        public event PropertyChangedEventHandler PropertyChanged;

        public TimeEntryView(EMOption option)
        {
            SelectedOption = option;
            // Both values are set before InitializeComponent, so the first binding pass reads
            // them. With an interval of 15, the box opens at 15 and entries below 15 are rejected.
            Interval = TotalTime = option.TimeEntryInterval;
            InitializeComponent();
            DataContext = this;
            MessageService.RegisterHostWindow(this);

            // Focus is deferred to Loaded because elements cannot take keyboard focus before the
            // window is shown.
            Loaded += (x, e) => _focusOnTimeEntry();
        }

        [Obsolete("Designer use only")]
        public TimeEntryView()
        {
            InitializeComponent();
        }

        public ICommand CancelCommand =>
            _cancelCommand
            ?? (_cancelCommand = new CommandRelay(x => Close()));

        /// <summary>
        /// Built once and cached, so later changes to SelectedOption do not update the text.
        /// </summary>
        public string EMOptionText =>
            _emOptionText ??
            (_emOptionText = $"CPT: {SelectedOption.CPTCode}\n" +
                             $"{SelectedOption.Description}\n" +
                             $"{SelectedOption.MedicalDecision}\n" +
                             $"Patient Care: {SelectedOption.NewOrEstablished}");

        public string EntryRequest => "Please enter total time for service";

        public ICommand OkCommand =>
            _okCommand
            ?? (_okCommand = new CommandRelay(x =>
            {
                if (!_valueOk()) return;
                // The cast truncates, so an entry of 22.9 becomes 22.
                SelectedValue = (int)TotalTime;
                Close();
            }));


        public EMOption SelectedOption { get; set; }
        
        /// <summary>
        /// Stays 0 when the dialog is closed by Cancel, Escape or the window's close button.
        /// </summary>
        public int SelectedValue { get; private set; }

        public double TotalTime
        {
            get => _totalTime;
            set
            {
                _totalTime = value;
                // Raised on every set, even when the value is unchanged; the two-way FloatBox
                // binding writes here.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TotalTime)));
            }
        }

        public static TimeEntryView ShowDialog(EMOption option, Window owner = null)
        {
            var teDialog = new TimeEntryView(option);

            // An explicit owner takes precedence. Otherwise, inside the EHR, the dialog attaches
            // to the process main window, which CenterOwner then uses for placement.
            if (owner != null)
                teDialog.Owner = owner;
            else if (RENSAVIO.Common.Util.ProgramContext.IsEhr)
                teDialog.AttachToProcessMainWindow();

            teDialog.ShowDialog();
            return teDialog;
        }

        private void _focusOnTimeEntry()
        {
            // When the box already holds focus, focus first goes to the window, so the two calls
            // below always start from the same point.
            if (fbTimeEntry.IsFocused)
                Focus();

            fbTimeEntry.Focus();
            fbTimeEntry.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private bool _valueOk()
        {
            // With an Interval of 15, entering 10 shows "The minimum time allowed is 15 Minutes",
            // refocuses the box and keeps the dialog open.
            if (TotalTime < Interval)
            {
                MessageService.WarnMessage($"The minimum time allowed is {Interval:##0} Minutes", "Invalid time entry");
                _focusOnTimeEntry();
                return false;
            }

            return true;
        }
    }
}
