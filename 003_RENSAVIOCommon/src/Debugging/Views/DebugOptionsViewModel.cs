/*
 * Backs the debug options panel. Its flags read and write static settings on DebugUtil and
 * PerformanceTrack, so a change applies to the whole application at once, and each setter raises a
 * change notification. The active-logger list is loaded from LogService on first use and then kept
 * in step by this class: the add dialog inserts through a callback, and the delete command removes
 * from both LogService and the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Licensing;
using RENSAVIO.Common.Performance;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.UI;

namespace RENSAVIO.Common.Debugging.Views {
    public class DebugOptionsViewModel: ViewModelBase {
        public bool DebugEnabled {
            get { return DebugUtil.IsDebugSession; }
            set {
                DebugUtil.IsDebugSession = value;
                NotifyPropertyChanged();
            }
        }

        public bool EnablePerformanceTraceLogging {
            get => PerformanceTrack.EnablePerformanceLogging;
            set {
                PerformanceTrack.EnablePerformanceLogging = value;
                LogService.Debug($"Setting {nameof(EnablePerformanceTraceLogging)} = {value}");
                NotifyPropertyChanged();
            }
        }

        public LogEvent PerformanceTraceTrigger {
            get => PerformanceTrack.LogTrigger;
            set {
                PerformanceTrack.LogTrigger = value;
                LogService.Debug($"Setting {nameof(PerformanceTraceTrigger)} = {value}");
                NotifyPropertyChanged();
            }
        }

        private ObservableCollection<LoggerInfoViewModel> _activeLoggers;
        public ObservableCollection<LoggerInfoViewModel> ActiveLoggers {
            get {
                // Loaded on first read only, so loggers added or removed through LogService
                // elsewhere do not appear until a new view model is created.
                return _activeLoggers ?? (_activeLoggers = LogService.GetLoggerInfo().AsObservable());
            }
        }

        private void _insertLogger(LoggerInfoViewModel logger) {
            ActiveLoggers.Add(logger);
        }

        #region Command: AddLoggerCommand
        public ICommand AddLoggerCommand {
            get {
                return GetCommand(
                    "AddLoggerCommand",
                    () => {
                        var window = new AddLoggerWindow();
                        // Passing _insertLogger lets a saved logger show up in ActiveLoggers;
                        // ShowDialog blocks until the dialog closes.
                        var vm = new AddLoggerVm(_insertLogger);
                        window.DataContext = vm;
                        // The window's owner is this view model's owner so it can center over it,
                        // and the view model's owner is the window so its Save and Cancel commands
                        // close it.
                        window.Owner = Owner;
                        vm.Owner = window;
                        window.ShowDialog();
                    },
                    () => true);
            }
        }
        #endregion

        #region Command: CloseCommand
        public ICommand CloseCommand {
            get {
                return GetCommand(
                    "CloseCommand",
                    () => {
                        Owner?.Close();
                    },
                    () => true);
            }
        }
        #endregion

        #region Command: DeleteLoggerCommand
        public ICommand DeleteLoggerCommand {
            get {
                return GetCommand(
                    "DeleteLoggerCommand",
                    (x) => {
                        var logger = x as LoggerInfoViewModel;
                        // The logger is removed from LogService before it leaves the displayed
                        // list.
                        logger.RemoveFromLoggerService();

                        ActiveLoggers.Remove(logger);
                    },
                    () => true);
            }
        }
        #endregion

        #region Command: ViewLicenseInfoCommand
        public ICommand ViewLicenseInfoCommand {
            get {
                return GetCommand(
                    "ViewLicenseInfoCommand",
                    () => LicenseInfoService.ShowLicenseInfo(Owner),
                    () => true);
            }
        }
        #endregion
    }
}
