/*
 * Lists the public, concrete ILogger types found in loaded assemblies that reference this one. It
 * shows the chosen type's description and any reason it cannot be added. On save it creates an
 * instance, registers it with LogService and hands its LoggerInfoViewModel to an optional
 * callback. Selecting a type drives validation and the description through the SelectedLoggerType
 * setter, and Add is enabled only when a type is selected and no reason is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Performance;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.UI;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Debugging.Views {
    public class AddLoggerVm : ViewModelBase {
        /// <summary>
        /// Taken once when the view model is created, so the single-instance check compares against
        /// the loggers registered at that moment.
        /// </summary>
        private readonly List<LoggerInfoViewModel> _existingLoggers = LogService.GetLoggerInfo();

        private Action<LoggerInfoViewModel> _addedCallback;

        private Type _selectedLoggerType;

        private ObservableCollection<Type> _availableLoggerTypes;

        private string _selectedLoggerDescription;

        private string _cannotAddMessage;

        public Type SelectedLoggerType {
            get => _selectedLoggerType;
            set {
                _selectedLoggerType = value;
                NotifyPropertyChanged();
                // Every selection reruns the validation and replaces the description.
                _validateSelectedLogger();
                SelectedLoggerDescription = _getDescription(value);
            }
        }

        public ObservableCollection<Type> AvailableLoggerTypes {
            get => _availableLoggerTypes;
            set {
                _availableLoggerTypes = value;
                NotifyPropertyChanged();
            }
        }

        public string SelectedLoggerDescription {
            get => _selectedLoggerDescription;
            set {
                _selectedLoggerDescription = value; 
                NotifyPropertyChanged();
            }
        }

        public string CannotAddMessage {
            get => _cannotAddMessage;
            set {
                _cannotAddMessage = value; 
                NotifyPropertyChanged();
            }
        }

        private void _validateSelectedLogger() {

            if (SelectedLoggerType == null)
                return;

            CannotAddMessage = _getCannotAddReason(SelectedLoggerType);
        }

        private string _getCannotAddReason(Type logger) {

            // Only an attribute of exactly SingleInstanceAttribute declared on the type itself
            // counts, because inherit is false and the type comparison is exact. Example: if an
            // instance of such a type is already in _existingLoggers, the message is returned and
            // Add stays disabled.
            if(logger.GetCustomAttributes(false).Any(x => x.GetType() == typeof(SingleInstanceAttribute))) {
                if (_existingLoggers.Any(x => x.LoggerType == logger)) {
                    return "Only a single instance of this type of logger may be in-use at a time and an instance is already registered with the Logger service.";
                }
            }

            return null;
        }

        /// <summary>
        /// Without a callback, Save still registers the logger but notifies no list.
        /// </summary>
        public AddLoggerVm() {
            AvailableLoggerTypes = _getAvailableLoggerTypes();
            SelectedLoggerType = AvailableLoggerTypes.FirstOrDefault();
        }

        public AddLoggerVm(Action<LoggerInfoViewModel> addedCallback = null) {
            
            // The whole type scan is timed under the "DEFAULT" performance track.
            using(PerformanceTrack.Track("DEFAULT").Comment("Generating list of all ILogger implementations in the AppDomain")) {
                _addedCallback = addedCallback;
                AvailableLoggerTypes = _getAvailableLoggerTypes();
                SelectedLoggerType = AvailableLoggerTypes.FirstOrDefault();
            }
        }

        private ObservableCollection<Type> _getAvailableLoggerTypes() {
            List<Type> availableTypes = new List<Type>();
            // Assemblies whose full name starts with "System", ignoring case, are skipped; of the
            // rest, only this assembly and those referencing it by simple name are searched.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                                      .Where(x => !x.FullName.StartsWith("System", StringComparison.OrdinalIgnoreCase));

            var vcCommon = Assembly.GetExecutingAssembly();
            var vcCommonName = vcCommon.GetName().Name;
            foreach(var assembly in assemblies) {

                if(!assembly.GetReferencedAssemblies().Any(x => x.Name == vcCommonName) && assembly != vcCommon) {
                    continue;
                }

                // Keeps types assignable to ILogger that are public or nested, not abstract and
                // not ILogger itself; the list is logged and then returned sorted by full name.
                availableTypes.AddRange(assembly.GetTypes()
                                                .Where(x => typeof(ILogger).IsAssignableFrom(x)
                                                         && !x.IsNotPublic
                                                         && !x.IsAbstract
                                                         && x != typeof(ILogger)));

            }

            LogService.Debug("Available logger types:\n" + string.Join("\n", availableTypes.Select(x => x.FullName).ToArray()));
            return availableTypes.OrderBy(x => x.FullName).AsObservable();
        }

        private LoggerInfoViewModel _generateLogger() {
            // Activator.CreateInstance needs a public parameterless constructor; a type without
            // one throws here.
            ILogger loggerInstance = (ILogger)Activator.CreateInstance(SelectedLoggerType);

            LogService.AddLogger(loggerInstance);

            return new LoggerInfoViewModel(loggerInstance);
        }

        private string _getDescription(Type type) {
            if (type == null)
                return null;
            object[] attributes = type.GetCustomAttributes(typeof(TypeDescriptionAttribute), true);
            if (attributes == null || attributes.Length == 0)
                return null;

            return ((TypeDescriptionAttribute)attributes[0]).Description;
        }

        #region Command: SaveCommand

        public ICommand SaveCommand {
            get {
                return GetCommand(
                    "SaveCommand",
                    () => {
                        // The dialog closes before the logger is created and registered.
                        Owner?.Close();
                        var logger = _generateLogger();

                        LogService.Debug("Added new logger: " + logger.LoggerType.Name);
                        _addedCallback?.Invoke(logger);
                    },
                    () => SelectedLoggerType!=null && CannotAddMessage == null,
                    nameof(SelectedLoggerType),
                    nameof(CannotAddMessage));
            }
        }

        #endregion

        #region Command: CancelCommand

        public ICommand CancelCommand {
            get {
                return GetCommand(
                    "CancelCommand",
                    () => {
                        Owner?.Close();
                    },
                    () => true);
            }
        }

        #endregion

    }
}
