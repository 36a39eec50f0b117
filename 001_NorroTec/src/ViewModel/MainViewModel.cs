/*
 * Drives the immunization panel. On construction it checks the user's security keys to decide
 * read-only mode, builds the toolbar and context-menu options, subscribes to host events, and
 * loads the registries, column settings and the selected patient's forecast, contraindications and
 * history. A patient change or a REFRESH event clears and reloads everything, while immunization,
 * refusal and contraindication events reload only the lists they affect. After its own saves and
 * deletes, the component marks the matching event name to be skipped once, so its own change does
 * not cause a second reload. Option states are recomputed on each selection or patient change,
 * with read-only mode applied last.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using NorroTec.Base;
using NorroTec.Control;
using NorroTec.Enums;
using NorroTec.Model;
using NorroTec.Repository;
using NorroTec.Util;
using NorroTec.View;
using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common.VueCentric.Events;
using RENSAVIO.Common.VueCentric.Security;
using Performance = RENSAVIO.Common.Performance;

namespace NorroTec.ViewModel
{
    /// <summary>
    /// Host-facing view model: the parent control creates it, and views bind to its notifying
    /// properties and commands. Setters whose values feed computed properties also raise change
    /// notifications for those computed properties.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Tooltip given to selection-dependent history options by _updateHistoricalItemsCommands
        /// when no history row is selected.
        /// </summary>
        public const string DISABLE_NOT_SELECTED = "No item selected";
        /// <summary>
        /// Tooltip given to Edit and Delete when the selected history row reports Locked.
        /// </summary>
        public const string DISABLE_LOCKED = "The selected item is locked";

        /// <summary>
        /// One-shot delay before column settings are written. Each save request restarts the timer,
        /// so several changes within 100 ms produce a single write.
        /// </summary>
        private const int CONFIG_SAVE_DELAY_MS = 100;
        /// <summary>
        /// Sentinel meaning no asynchronous forecast request has ever been issued;
        /// _cancelForecastRequest checks it before calling the repository.
        /// </summary>
        private const int HANDLE_NULL = -1;

        /// <summary>
        /// The outstanding state registry refresh, if any. It is cancelled when a new refresh
        /// starts or the patient changes, so only the latest request is tracked.
        /// </summary>
        private StateRefreshRequest _activeStateRefreshRequest;
        /// <summary>
        /// Set from the manager key during the security check. It must be known before the options
        /// are built because it decides Case Data's initial visibility and whether the option is
        /// locked.
        /// </summary>
        private bool _allowCaseDataEdit;
        private bool _columnConfigMenuIsOpen;
        private string _componentVersionTooltip;
        private CommandOption _contraindicationAdd;
        private CommandOption _contraindicationDelete;
        private ObservableCollection<Contraindication> _contraindications;
        /// <summary>
        /// Stays null until _init builds the two contraindication options, and the update method
        /// returns early while it is null.
        /// </summary>
        private CommandOption[] _contraindicationsContextMenuItems;
        private DesignSettings _designSettings;
        private VcEvents _events;
        private ForecastResult _forecast;
        private bool _forecastBeingRequested;
        /// <summary>
        /// Context-menu entries collapsed when the selected row has a blank VisitIEN; the separator
        /// is included so no stray divider is left behind.
        /// </summary>
        private DropdownItem[] _hideIfNoVisitIEN;
        private HistoricalColumnSettings _historicalConfiguration;
        private ObservableCollection<HistoricalImmunization> _immunizationHistory = new ObservableCollection<HistoricalImmunization>();
        private CommandOption _optionAdd;
        private CommandOption _optionCaseData;
        private CommandOption _optionDelete;
        private CommandOption _optionDisplayVisitDetail;
        private CommandOption _optionDueLetter;
        private CommandOption _optionEdit;
        private CommandOption _optionPrint;
        private CommandOption _optionProfile;
        private CommandOption _optionWebReferences;
        private bool _patientIsSelected;
        private bool _readOnlyMode;
        private string _readOnlyModeReason;
        private List<string> _registryErrors;
        private List<string> _registryStatuses;
        /// <summary>
        /// Entries that are collapsed and disabled while no history row is selected.
        /// </summary>
        private DropdownItem[] _requiresSelectedHistoricalItem;
        /// <summary>
        /// Entries that are disabled, though still visible, when the selected row is locked.
        /// </summary>
        private DropdownItem[] _requiresUnlockedHistoricalItem;
        /// <summary>
        /// Entries that change data; read-only mode disables them after all other rules have been
        /// applied.
        /// </summary>
        private DropdownItem[] _requiresWriteAccess;
        private Contraindication _selectedContraindication;
        private ForecastItem _selectedForecasterResult;
        private HistoricalImmunization _selectedHistoricalItem;
        private StateRegistry _selectedRegistry;
        /// <summary>
        /// One-shot flag: the next SaveHistoricalColumnSettings call clears it instead of starting
        /// the save timer. The reset handler sets it before showing its dialog.
        /// </summary>
        private bool _skipConfigSaveTrigger;
        private bool _stateDataRefreshing;
        
        /// <summary>
        /// Initialization runs synchronously in the constructor, including the security check, the
        /// repository calls and the first data load.
        /// </summary>
        public MainViewModel() => _init();

        public MainViewModel(System.Windows.Forms.UserControl parent) : this()
        {
            // Assigned only after _init has finished, so nothing during initialization can see
            // Parent.
            Parent = parent;
        }

        /// <summary>
        /// Raised only after the defaults have been applied and written, so listeners can re-apply
        /// the column layout from HistoricalConfiguration.
        /// </summary>
        public event EventHandler ColumnConfigurationReset;
        
        /// <summary>
        /// Closing goes through ColumnConfigMenuIsOpen, so closing the menu this way also schedules
        /// a column save.
        /// </summary>
        public ICommand CloseColumnConfigCommand => GetCommand(
            nameof(CloseColumnConfigCommand),
            _closeColumnConfigMenu,
            obj => true,
            Array.Empty<string>());

        /// <summary>
        /// A System.Timers.Timer, whose Elapsed event fires on a thread-pool thread. AutoReset is
        /// switched off in _init, so each Start produces one write.
        /// </summary>
        private Timer _configSaveDelayTimer = new Timer(CONFIG_SAVE_DELAY_MS);
        /// <summary>
        /// The dispatcher of the thread that builds the view model (the host's UI thread, which
        /// holds the session); the timer's write is sent to it.
        /// </summary>
        private readonly Dispatcher _uiDispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Holds the handle of the latest asynchronous forecast request so that a newer request can
        /// cancel it.
        /// </summary>
        private int _forecastRequestHandle = HANDLE_NULL;

        public bool ColumnConfigMenuIsOpen
        {
            get => _columnConfigMenuIsOpen;
            set
            {
                // Opening asks the configuration to prepare its presentation order, and closing
                // schedules a save. Both happen even if the value has not changed, so setting
                // false twice simply restarts the timer.
                if (value)
                    HistoricalConfiguration.RequestColumnConfigPresentationOrdering();
                else
                    SaveHistoricalColumnSettings();
                _columnConfigMenuIsOpen = value;
                NotifyPropertyChanged(nameof(ColumnConfigMenuIsOpen));
            }
        }

        /// <summary>
        /// Built on first read from a fixed label plus the executing assembly's version, then
        /// cached for the life of the view model.
        /// </summary>
        public string ComponentVersionTooltip => _componentVersionTooltip 
            ?? (_componentVersionTooltip = $"GARRALIN BEH Immunizations: {Assembly.GetExecutingAssembly().GetName().Version}");

        /// <summary>
        /// Add needs write access and a selected patient. Only PatientIsSelected is named as the
        /// property to watch, because ReadOnlyMode is fixed after initialization.
        /// </summary>
        public ICommand ContraindicationAddCommand => GetCommand(
            nameof(ContraindicationAddCommand),
            _handleContraindicationAdd,
            x => !ReadOnlyMode && PatientIsSelected,
            nameof(PatientIsSelected));

        /// <summary>
        /// Delete needs a selected contraindication and write access. Re-evaluation is tied to
        /// changes of SelectedContraindication.
        /// </summary>
        public ICommand ContraindicationDeleteCommand => GetCommand(
            nameof(ContraindicationDeleteCommand),
            _handleContraindicationDelete,
            x => SelectedContraindication != null && !ReadOnlyMode,
            nameof(SelectedContraindication));

        public ObservableCollection<Contraindication> Contraindications
        {
            get => _contraindications;
            set
            {
                _contraindications = value;
                NotifyPropertyChanged(nameof(Contraindications));
            }
        }
        
        /// <summary>
        /// Each read first recomputes the enabled state and tooltips, so a menu built from this
        /// property reflects the current read-only, patient and selection state.
        /// </summary>
        public CommandOption[] ContraindicationsContextMenuItems {
            get
            {
                _updateContraindicationsContextMenuCommands();
                return _contraindicationsContextMenuItems;
            }
        }

        public DesignSettings DesignSettings
        {
            // Creates default settings on first read if none were assigned, so the property getter
            // never returns null.
            get => _designSettings ?? (_designSettings = new DesignSettings());
            set
            {
                _designSettings = value;
                NotifyPropertyChanged(nameof(DesignSettings));
            }
        }

        public ForecastResult Forecast
        {
            get => _forecast;
            set
            {
                // Also notifies ForecastHasErrors and ForecastNoneDue, because both are computed
                // from this value.
                _forecast = value;
                NotifyPropertyChanged(nameof(Forecast));
                NotifyPropertyChanged(nameof(ForecastHasErrors));
                NotifyPropertyChanged(nameof(ForecastNoneDue));
            }
        }

        public bool ForecastBeingRequested
        {
            get => _forecastBeingRequested;
            private set
            {
                // The busy flag re-notifies the derived forecast flags, so views that combine them
                // can re-read the flags when a request starts or ends.
                _forecastBeingRequested = value;
                NotifyPropertyChanged(nameof(ForecastBeingRequested));
                NotifyPropertyChanged(nameof(ForecastHasErrors));
                NotifyPropertyChanged(nameof(ForecastNoneDue));
            }
        }

        /// <summary>
        /// False when there is no forecast, for example while an asynchronous request is in
        /// progress. True only when the result carries at least one error message.
        /// </summary>
        public bool ForecastHasErrors => Forecast != null && Forecast.ErrorMessages.Any();

        /// <summary>
        /// Treats a missing forecast as "not none due", so an empty state is not mistaken for a
        /// completed result.
        /// </summary>
        public bool ForecastNoneDue => Forecast?.NoForecastsDue ?? false;

        public HistoricalColumnSettings HistoricalConfiguration
        {
            get => _historicalConfiguration;
            set
            {
                _historicalConfiguration = value;
                NotifyPropertyChanged(nameof(HistoricalConfiguration));
            }
        }

        /// <summary>
        /// Context-menu list: the toolbar options plus separators, Visit Detail and Web References.
        /// It holds the same option instances as HistoricalOptions, so a state change applies to
        /// both lists.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<DropdownItem> HistoricalContextMenuOptions { get; private set; }
        /// <summary>
        /// Toolbar list of seven options. It is built once in _init and is read-only to callers.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<CommandOption> HistoricalOptions { get; private set; }

        public ObservableCollection<HistoricalImmunization> ImmunizationHistory
        {
            get => _immunizationHistory;
            set
            {
                // The previous selection is captured before the swap so it can be matched against
                // the new rows.
                var _previousSelection = SelectedHistoricalItem;
                _immunizationHistory = value;
                NotifyPropertyChanged(nameof(ImmunizationHistory));
                // Keeps the selection across reloads by VFileIEN. If the old row had VFileIEN
                // "123", the new row with "123" becomes selected, and if none matches,
                // FirstOrDefault clears the selection. With no previous selection, or a null
                // VFileIEN, the selection is left as it was.
                if (_previousSelection?.VFileIEN != null && _immunizationHistory != null)
                    SelectedHistoricalItem = _immunizationHistory.FirstOrDefault(x => x.VFileIEN == _previousSelection.VFileIEN);
            }
        }

        public bool PatientIsSelected
        {
            get => _patientIsSelected;
            set
            {
                // Views observe this flag. The add and refresh-states commands name it as the
                // property they re-evaluate on.
                _patientIsSelected = value;
                NotifyPropertyChanged(nameof(PatientIsSelected));
            }
        }

        public bool ReadOnlyMode
        {
            get => _readOnlyMode;
            // Assigned only by _performSecurityCheck, so the mode is fixed after initialization.
            private set
            {
                _readOnlyMode = value;
                NotifyPropertyChanged(nameof(ReadOnlyMode));
            }
        }

        public string ReadOnlyModeReason
        {
            get => _readOnlyModeReason;
            private set
            {
                _readOnlyModeReason = value;
                NotifyPropertyChanged(nameof(ReadOnlyModeReason));
            }
        }

        /// <summary>
        /// Refresh is allowed in read-only mode because it only queries the registries and does not
        /// edit the patient's records.
        /// </summary>
        public ICommand RefreshStatesCommand => GetCommand(
            nameof(RefreshStatesCommand),
            _handleRefreshStates,
            x => PatientIsSelected,
            nameof(PatientIsSelected));

        /// <summary>
        /// Loaded once in _init. The history query uses the StateCode of the last entry.
        /// </summary>
        public List<StateRegistry> Registries { get; set; }

        public List<string> RegistryErrors
        {
            get => _registryErrors;
            set
            {
                _registryErrors = value;
                NotifyPropertyChanged(nameof(RegistryErrors));
            }
        }

        public List<string> RegistryStatuses
        {
            get => _registryStatuses;
            set
            {
                _registryStatuses = value;
                NotifyPropertyChanged(nameof(RegistryStatuses));
            }
        }
        
        /// <summary>
        /// Always executable. The handler asks for confirmation before resetting anything.
        /// </summary>
        public ICommand ResetColumnConfigCommand => GetCommand(
            nameof(ResetColumnConfigCommand),
            _handleResetColumnConfig,
            x => true,
            Array.Empty<string>());

        /// <summary>
        /// Recording a due vaccine is an edit, so the command is gated on read-only mode only.
        /// </summary>
        public ICommand SearchForSelectedForecastCommand => GetCommand(
            nameof(SearchForSelectedForecastCommand),
            _searchForSelectedForecast,
            x => !ReadOnlyMode,
            nameof(ReadOnlyMode));

        public Contraindication SelectedContraindication
        {
            get => _selectedContraindication;
            set
            {
                _selectedContraindication = value;
                NotifyPropertyChanged(nameof(SelectedContraindication));
                // Recomputes the contraindication menu immediately so Delete's enabled state
                // follows the new selection.
                _updateContraindicationsContextMenuCommands();
            }
        }

        public ForecastItem SelectedForecasterResult
        {
            get => _selectedForecasterResult;
            set
            {
                _selectedForecasterResult = value;
                NotifyPropertyChanged(nameof(SelectedForecasterResult));
            }
        }

        public HistoricalImmunization SelectedHistoricalItem
        {
            get => _selectedHistoricalItem;
            set
            {
                _selectedHistoricalItem = value;
                NotifyPropertyChanged(nameof(SelectedHistoricalItem));
                // Every selection change recomputes the enabled state, visibility and tooltips of
                // the history options.
                _updateHistoricalItemsCommands();
            }
        }
        
        public CommandOption SelectedHistoryCommand
        {
            // The getter always returns null, so this property never holds a selection. Setting it
            // only runs the chosen option's LinkedCommand against the current history row.
            get => null;
            set
            {
                _handleSelectedHistoryCommand(value);
                // Notifying after the command runs lets a bound view read back null.
                NotifyPropertyChanged(nameof(SelectedHistoryCommand));
            }
        }

        public StateRegistry SelectedRegistry
        {
            // Like SelectedHistoryCommand, this always reads as null. Setting it immediately opens
            // the profile report for the given registry.
            get => null;
            set
            {
                _selectedRegistry = value;
                _showStateImmunizationProfile(_selectedRegistry);
            }
        }

        public bool StateDataRefreshing
        {
            get => _stateDataRefreshing;
            set
            {
                _stateDataRefreshing = value;
                NotifyPropertyChanged(nameof(StateDataRefreshing));
            }
        }

        public ICommand WebReferencesCommand => GetCommand(
            nameof(WebReferencesCommand),
            _handleWebReferences,
            x => true,
            Array.Empty<string>());

        /// <summary>
        /// These event names are rebuilt from the current patient handle on every read. Subscribe
        /// receives them as delegates and SkipNext reads them at call time, so each use names the
        /// patient selected at that moment.
        /// </summary>
        private string _contraindicationEventName => $"CONTRAINDICATION.{Context.Patient.Handle}.IMMUNIZATION";
        private string _pccImmEventName => $"PCC.{Context.Patient.Handle}.IMM";
        private string _refusalEventName => $"REFUSAL.{Context.Patient.Handle}.IMMUNIZATION";

        /// <summary>
        /// The lock check comes before the read-only check, so locked rows are ignored silently and
        /// the read-only warning is shown only for rows that could otherwise be edited.
        /// </summary>
        public void ActivateSelectedItem()
        {
            if (SelectedHistoricalItem == null || SelectedHistoricalItem.Locked)
                return;

            if (_alertReadOnlyMode())
                return;

            _handleHistoricalEdit(null);
        }

        /// <summary>
        /// Debounce: each call restarts the 100 ms timer, so only the last change in a burst is
        /// written. A pending skip flag swallows exactly one call instead.
        /// </summary>
        public void SaveHistoricalColumnSettings()
        {
            if (_skipConfigSaveTrigger)
            {
                _skipConfigSaveTrigger = false;
            }
            else
            {
                _configSaveDelayTimer.Stop();
                _configSaveDelayTimer.Start();
            }
        }

        /// <summary>
        /// Shows the read-only reason and returns true when editing is blocked, and callers return
        /// at once. Returns false without showing anything in write mode.
        /// </summary>
        private bool _alertReadOnlyMode()
        {
            if (!ReadOnlyMode)
                return false;

            MessageService.WarnMessage(ReadOnlyModeReason, "Immunizations - Read Only Mode");
            return true;
        }

        /// <summary>
        /// Clears the busy flag even when no request was outstanding. A failed cancel is reported
        /// here and does not stop the caller, which goes on to issue its new request.
        /// </summary>
        private void _cancelForecastRequest()
        {
            try
            {
                if (_forecastRequestHandle != HANDLE_NULL)
                    ImmunizationRepo.CancelForecastRequest(_forecastRequestHandle);
                ForecastBeingRequested = false;
            }
            catch (Exception ex)
            {
                ex.AddData(this);
                MessageService.ErrorMessage(ex, "Error canceling forecast request");
            }
        }

        /// <summary>
        /// History is emptied in place rather than replaced, so the ImmunizationHistory setter and
        /// its selection matching do not run. Contraindications and the forecast are set to null.
        /// </summary>
        private void _clearAllData()
        {
            ImmunizationHistory.Clear();
            Contraindications = null;
            Forecast = null;
        }

        private void _closeColumnConfigMenu(object obj)
        {
            ColumnConfigMenuIsOpen = false;
        }

        /// <summary>
        /// Runs once per timer start and writes the whole current column configuration. A failure
        /// is reported with the configuration attached.
        /// </summary>
        private void _configSaveDelayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _uiDispatcher.Invoke(() =>
            {
                try
                {
                    PreferencesRepo.SetHistoricalGridConfig(HistoricalConfiguration);
                }
                catch (Exception ex)
                {
                    ex.AddData(nameof(HistoricalConfiguration), HistoricalConfiguration);
                    MessageService.ErrorMessage(ex, "Error saving historical grid configuration");
                }
            });
        }

        /// <summary>
        /// An encounter change does not reload any data. Each history row is told to re-raise its
        /// editable-display notification so bindings re-read it after the switch.
        /// </summary>
        private void _events_OnEncounterChanged()
        {
            if (ImmunizationHistory == null)
                return;
            foreach (var item in ImmunizationHistory)
                item.NotifyDisplayAsEditableChanged();
        }

        private void _events_OnPatientChanged()
        {
            // A pending registry refresh belongs to the previous patient, so it is cancelled and
            // the busy flag is cleared before anything is reloaded.
            if (StateDataRefreshing || _activeStateRefreshRequest != null)
            {
                StateDataRefreshing = false;
                _activeStateRefreshRequest?.Cancel();
                _activeStateRefreshRequest = null;
            }
            
            // The flag is updated before the reload and before both menus are recomputed, because
            // those steps read patient selection state.
            PatientIsSelected = Context.Patient.IsSelected();
            _reloadAllData();
            _updateHistoricalItemsCommands();
            _updateContraindicationsContextMenuCommands();
        }

        /// <summary>
        /// Re-checks patient selection when it runs and shows an error instead of opening the
        /// dialog without a patient.
        /// </summary>
        private void _handleCaseData(object parameter)
        {
            try
            {
                if (!Context.Patient.IsSelected())
                    MessageService.ErrorMessage("No patient is selected");
                else
                    CaseDataView.Present(Context.Patient.Handle);
            }
            catch (Exception ex)
            {
                ex.AddData(this);
                MessageService.ErrorMessage(ex, "Error in Case Data dialog");
            }
        }

        private void _handleContraindicationAdd(object obj)
        {
            if (_alertReadOnlyMode())
                return;

            ContraindicationsAddView addView = null;
            
            try
            {
                // The dialog receives the backing field, not the DesignSettings property, so it
                // gets whatever instance has been assigned or created by a read so far.
                addView = new ContraindicationsAddView(_designSettings);
                addView.AttachToProcessMainWindow();
                addView.ShowDialog();

                // Only a saved dialog reloads data. _handleSaveResult skips the component's own
                // contraindication event once and refreshes the forecast and the list.
                if (addView.Saved)
                    _handleSaveResult(AddResultType.Contraindication);
            }
            catch (Exception ex)
            {
                ex.AddData("addView", addView);
                MessageService.ErrorMessage(ex, "Error adding contraindication");
            }
        }

        private void _handleContraindicationDelete(object obj)
        {
            try
            {
                if (_alertReadOnlyMode())
                    return;

                // The confirmation names the reaction and source, so the user can check which
                // entry will be removed.
                var question = MessageService.Ask(
                    "Are you sure you want to delete the contraindication of " + SelectedContraindication.Reaction + " with " + SelectedContraindication.Source + " for this patient?",
                    QuestionType.YesNo, "Remove Contraindication?");

                if (question != InteractionResult.Yes)
                    return;

                // Deletes by IEN, then reuses the contraindication save path, which skips the
                // echoed event and reloads the forecast and list.
                ImmunizationRepo.DeleteContraindication(SelectedContraindication.IEN);
                _handleSaveResult(AddResultType.Contraindication);
            }
            catch (Exception ex)
            {
                ex.AddData(nameof(SelectedContraindication), SelectedContraindication);
                MessageService.ErrorMessage(ex, "Error deleting contraindication");
            }
        }
        
        /// <summary>
        /// The event arguments are ignored. An external contraindication change reloads only the
        /// list, not the forecast.
        /// </summary>
        private void _handleContraindicationEvent(string eventType, string eventStub)
        {
            _loadContraindications();
        }

        /// <summary>
        /// Read-only report: there is no read-only check. The server text is shown in a modal
        /// report box.
        /// </summary>
        private void _handleDueLetter(object parameter)
        {
            try
            {
                var text = ImmunizationRepo.GetDueLetter(Context.Patient.Handle);
                VCPrinter.ModalReportBox(text, "Due Letter", true, "", "");
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error in Due Letter");
            }
        }

        /// <summary>
        /// Asynchronous error callback. It logs the code and message, then replaces the forecast
        /// with an error-only result, so ForecastHasErrors becomes true, and clears the busy flag.
        /// </summary>
        private void _handleForecastError(int handle, int errorCode, string message)
        {
            LogService.Error($"({errorCode}) {message}", "Received error response to forecast request");
            Forecast = new ForecastResult(message);
            ForecastBeingRequested = false;
        }

        /// <summary>
        /// Asynchronous success callback. It parses the raw lines into RPC results and builds the
        /// forecast before clearing the busy flag, so the result is in place when the flag drops.
        /// </summary>
        private void _handleForecastResult(IList<string> lines)
        {
            List<RpcResult> rpcResults = RpcResult.From(lines);
            Forecast = new ForecastResult(rpcResults);
            ForecastBeingRequested = false;
        }

        private void _handleHistoricalAdd(object parameter)
        {
            try
            {
                if (_alertReadOnlyMode())
                    return;

                // The search is limited to the global scope when there is no encounter or the
                // encounter is locked. Otherwise the configured default scope is used.
                var scope = !Context.Encounter.IsSelected() || Context.Encounter.Locked
                    ? VaccineSearchScope.GlobalOnly
                    : DesignSettings.DefaultVaccineSearch;

                var searchDialog = VaccineSearchDialog.Present(scope);
                
                // Cancelling the search returns silently. Cancelling inside the edit view arrives
                // as VaccineEntryCanceledException, which is only logged.
                if (searchDialog.Canceled)
                    return;

                var addAppointmentResult = VaccineEditView.Present(searchDialog.SelectedVaccine, DesignSettings);
                _handleSaveResult(addAppointmentResult);
            }
            catch (VaccineEntryCanceledException ex)
            {
                LogService.Error(ex);
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error adding vaccine");
            }
        }

        private void _handleHistoricalDelete(object parameter)
        {
            try
            {
                if (_alertReadOnlyMode())
                    return;

                var item = SelectedHistoricalItem;
                if (item == null) return;

                // The permission check runs only when the row names a provider other than the
                // current user, compared as strings. An empty ProviderIEN skips it. Example:
                // ProviderIEN "45" and user 12 lead to a lookup, and deletion goes ahead only if
                // the visit's primary provider IEN is 12.
                if (!string.IsNullOrEmpty(item.ProviderIEN) && item.ProviderIEN != Context.User.Handle.ToString())
                {
                    var provider = ImmunizationRepo.GetPrimaryProvider(item.VFileIEN);

                    if (Context.User.Handle != provider?.IEN)
                    {
                        var message = "To delete this vaccination, " +
                                      "you must either be the person that entered it or be designated as the primary provider for the visit." +
                                      $"\r\n\r\nPrimary Provider: {provider?.Name}" +
                                      $"\r\nAdministered By:  {item.ProviderName}";
                        MessageService.ErrorMessage(message, "Cannot Delete Vaccination");
                        return;
                    }
                }

                var question = $"Are you sure you want to delete the {item.Vaccine} {item.RecordType}?";
                var dialogResult = MessageService.Ask(question, QuestionType.YesNo, $"Remove {item.RecordType}");
                if (dialogResult != InteractionResult.Yes)
                    return;

                // Deletes by record type and marks the matching event to be skipped once. Any
                // other record type throws and is reported by the catch.
                if (item.RecordType == HistoricalRecordType.Immunization)
                {
                    ImmunizationRepo.DeleteVaccine(item.VFileIEN);
                    _events.SkipNext(_pccImmEventName);
                }
                else if (item.RecordType == HistoricalRecordType.Refusal)
                {
                    ImmunizationRepo.DeleteRefusal(item.VFileIEN);
                    _events.SkipNext(_refusalEventName);
                }
                else throw new NotImplementedException($"Unsupported record type '{item.RecordType}'");

                // The removed rows are taken out locally instead of reloading the history. ToArray
                // takes a snapshot first, because removing from the collection while enumerating
                // it would throw.
                var relatedItems = ImmunizationHistory
                    .Where(x => x.VFileIEN == item.VFileIEN)
                    .ToArray();
                foreach (var removedItem in relatedItems)
                    ImmunizationHistory.Remove(removedItem);

                // The forecast is re-requested after the local removal, while the history itself
                // is not fetched again.
                _loadForecast();
            }
            catch (Exception ex)
            {
                ex.AddData(this);
                MessageService.ErrorMessage(ex, "Error deleting item");
            }
        }

        private void _handleHistoricalEdit(object parameter)
        {
            try
            {
                if (_alertReadOnlyMode())
                    return;

                var deref = SelectedHistoricalItem;
                // ActivateSelectedItem filters out these cases beforehand. Any other caller that
                // reaches this point with no row or a locked row gets the error reported by the
                // catch below.
                if (deref == null || deref.Locked)
                {
                    var ex = new InvalidOperationException("Cannot edit this item");
                    ex.AddData(nameof(SelectedHistoricalItem),  deref);
                    throw ex;
                }
                    
                var result = VaccineEditView.Present(deref, DesignSettings);
                _handleSaveResult(result);
            }
            catch (Exception ex)
            {
                ex.AddData(SelectedHistoricalItem);
                MessageService.ErrorMessage(ex, "Error editing item");
            }
        }

        /// <summary>
        /// An external immunization change reloads both the forecast and the history.
        /// </summary>
        private void _handlePccImmEvent(string eventType, string eventStub)
        {
            _loadForecast();
            _loadImmunizationHistory();
        }

        /// <summary>
        /// Read-only report with no permission check. It shows the server's official record text in
        /// a modal box.
        /// </summary>
        private void _handlePrintPatientRecord(object parameter)
        {
            try
            {
                var text = ImmunizationRepo.GetPatientRecord(Context.Patient.Handle);

                VCPrinter.ModalReportBox(text, "Print Record", true, "", "");
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error in Print Record");
            }
        }

        /// <summary>
        /// Read-only report showing the forecast profile text in a modal box.
        /// </summary>
        private void _handleProfile(object parameter)
        {
            try
            {
                var text = ImmunizationRepo.GetPatientProfile(Context.Patient.Handle);

                VCPrinter.ModalReportBox(text, "Immunization Profile", true, "", "");
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error in Immunization Profile");
            }
        }

        /// <summary>
        /// A full reload. Unlike a patient change, it does not cancel a pending registry refresh or
        /// recompute the option states.
        /// </summary>
        private void _handleRefreshEvent(string eventType, string eventStub)
        {
            _reloadAllData();
        }

        private void _handleRefreshStates(object obj)
        {
            try
            {
                // The busy flag is set before the request, and the catch resets it, so a failure
                // to start does not leave the indicator on.
                StateDataRefreshing = true;

                // Any earlier request is cancelled first, so only the latest request's callback is
                // tracked.
                _activeStateRefreshRequest?.Cancel();
                _activeStateRefreshRequest = StateRefreshRequest.RequestFor(
                    Context.Patient.Handle.ToString(),
                    _handleStateRefreshComplete);
            }
            catch (Exception ex)
            {
                StateDataRefreshing = false;
                MessageService.ErrorMessage(ex, "Error refreshing state data");
            }
        }

        /// <summary>
        /// An external refusal change reloads both the forecast and the history.
        /// </summary>
        private void _handleRefusalEvent(string eventType, string eventStub)
        {
            _loadForecast();
            _loadImmunizationHistory();
        }

        private void _handleResetColumnConfig(object obj)
        {
            try
            {
                // The flag is set before asking. On No, the save call below only clears the flag
                // and nothing is written.
                _skipConfigSaveTrigger = true;
                var res = MessageService.Ask("Are you sure you wish to reset your configuration to the default settings?",
                    QuestionType.YesNo, "Reset column configuration");
                if (res != InteractionResult.Yes)
                {
                    SaveHistoricalColumnSettings();
                    return;
                }

                // On Yes, the defaults are written immediately rather than through the timer, and
                // the flag stays set, so the next save request after the reset is swallowed.
                HistoricalConfiguration.ResetToDefaults();
                PreferencesRepo.SetHistoricalGridConfig(HistoricalConfiguration);
                ColumnConfigurationReset?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex);
            }
        }

        /// <summary>
        /// Routes a save outcome: None does nothing. Immunization reloads the forecast and history.
        /// Refusal reloads the history only. Contraindication reloads the forecast and
        /// contraindications. SkipNext is called before reloading so the host's echo of this
        /// component's own change is ignored once.
        /// </summary>
        private void _handleSaveResult(AddResultType result)
        {
            if (result == AddResultType.None)
                return;

            if (result == AddResultType.Immunization)
            {
                _events.SkipNext(_pccImmEventName);
                _loadForecast();
                _loadImmunizationHistory();
            }
            else if (result == AddResultType.Refusal)
            {
                _events.SkipNext(_refusalEventName);
                _loadImmunizationHistory();
            }
            else if (result == AddResultType.Contraindication)
            {
                _events.SkipNext(_contraindicationEventName);
                _loadForecast();
                _loadContraindications();
            }
        }

        /// <summary>
        /// A null option is ignored. Otherwise the option's linked command receives the selected
        /// history row as its parameter.
        /// </summary>
        private void _handleSelectedHistoryCommand(CommandOption command)
        {
            command?.LinkedCommand.Execute(SelectedHistoricalItem);
        }

        private void _handleStateRefreshComplete(string result)
        {
            // The busy flag is cleared on any response, and the stored request is left in place.
            StateDataRefreshing = false;
            // Success is recognized only by text starting with a double quote followed by "Query
            // sent for". That reloads the forecast and history. Any other text is shown to the
            // user as an error.
            if (result.StartsWith("\"Query sent for"))
            {
                _loadForecast();
                _loadImmunizationHistory();
            }
            else
            {
                MessageService.ErrorMessage(result, "Unexpected result in state data refresh response");
            }
        }

        private void _handleVisitDetail(object parameter)
        {
            try
            {
                var historicalItem = SelectedHistoricalItem;
                // Returns silently when no row is selected or the row has no visit. The menu also
                // hides this option for blank VisitIEN values.
                if (historicalItem == null || historicalItem.VisitIEN == null)
                    return;

                var text = ImmunizationRepo.GetVisitDetail(historicalItem.VisitIEN);
                VCPrinter.ModalReportBox(text, "Visit Detail", true, "", "");
            }
            catch (Exception ex)
            {
                ex.AddData(nameof(SelectedHistoricalItem), SelectedHistoricalItem);
                MessageService.ErrorMessage(ex, "Error showing Visit Detail report");
            }
        }

        private void _handleWebReferences(object obj)
        {
            // An explicit history row passed as the argument takes precedence over the current
            // selection.
            HistoricalImmunization selected = (obj as HistoricalImmunization) ?? SelectedHistoricalItem;
            try
            {
                // With nothing selected, the INFOBUTTON event fires with an empty payload.
                if (selected == null)
                    Context.Session.EventFireLocal("INFOBUTTON", "");
                else
                {
                    var vaccineName = selected.FullImmName;
                    if (string.IsNullOrWhiteSpace(vaccineName))
                        vaccineName = selected.Vaccine; // Name not available
                    // The payload uses FullImmName, or Vaccine when that is blank. Example:
                    // FullImmName blank and Vaccine "Flu" give "NAME=Flu^System=INFO_BUTTON".
                    Context.Session.EventFireLocal("INFOBUTTON", "NAME=" + vaccineName + "^System=INFO_BUTTON");
                }
            }
            catch (Exception ex)
            {
                ex.AddData(nameof(selected), selected);
                MessageService.ErrorMessage(ex, "Error opening Web References");
            }
        }

        private void _handleWebReferencesHistorical(object obj)
        {
            // The menu argument is ignored, and the current selection is always passed on.
            _handleWebReferences(SelectedHistoricalItem);
        }

        private void _init()
        {
            using (Performance.PerformanceTrack.Track())
            {
                try
                {
                    // Runs first, because read-only mode and _allowCaseDataEdit are read while the
                    // options are built and when their states are computed.
                    _performSecurityCheck();
                    
                    // Initial Enabled and tooltip values here are reassigned when
                    // _updateHistoricalItemsCommands runs at the end of this method, because it
                    // resets every context-menu entry from patient and selection state.
                    _optionAdd = new CommandOption
                    {
                        Name = "Add",
                        Enabled = true,
                        Handler = _handleHistoricalAdd,
                        EnabledToolTip = "Add Immunization Record"
                    };

                    _optionDelete = new CommandOption
                    {
                        Name = "Delete",
                        Enabled = false,
                        Handler = _handleHistoricalDelete,
                        DisabledToolTip = "Not implemented",
                        EnabledToolTip = "Delete Immunization Record"
                    };

                    _optionEdit = new CommandOption
                    {
                        Name = "Edit",
                        Enabled = false,
                        Handler = _handleHistoricalEdit,
                        DisabledToolTip = "Not implemented",
                        EnabledToolTip = "Edit Immunization Record"
                    };

                    _optionPrint = new CommandOption
                    {
                        Name = "Print Record",
                        Enabled = false,
                        Handler = _handlePrintPatientRecord,
                        DisabledToolTip = "Not implemented",
                        EnabledToolTip = "Display Official Immunization Record"
                    };

                    _optionDueLetter = new CommandOption
                    {
                        Name = "Due Letter",
                        Enabled = false,
                        Handler = _handleDueLetter,
                        DisabledToolTip = "Not implemented",
                        EnabledToolTip = "Display Patient's Immunization Due Letter"
                    };

                    _optionProfile = new CommandOption
                    {
                        Name = "Profile",
                        Enabled = false,
                        Handler = _handleProfile,
                        DisabledToolTip = "Not implemented",
                        EnabledToolTip = "Display the Immserve forecast profile for the patient"
                    };

                    // Case Data is shown and enabled only when the user has the manager key.
                    // Without the key it is also locked further down.
                    _optionCaseData = new CommandOption
                    {
                        Name = "Case Data",
                        Enabled = _allowCaseDataEdit,
                        Visibility = _allowCaseDataEdit ? Visibility.Visible : Visibility.Collapsed,
                        Handler = _handleCaseData,
                        DisabledToolTip = "You do not have the 'BIZ MANAGER' security key",
                        EnabledToolTip = "Edit the Immunization Registry data for the patient"
                    };

                    _optionDisplayVisitDetail = new CommandOption
                    {
                        Name = "Visit Detail",
                        Enabled = false,
                        Handler = _handleVisitDetail,
                        DisabledToolTip = "Not Implemented",
                        EnabledToolTip = "Display the Visit Detail report"
                    };

                    // Web References appears only in the context menu. Its handler ignores the
                    // menu argument and uses the selected row.
                    _optionWebReferences = new CommandOption
                    {
                        Name = "Web References",
                        Enabled = true,
                        Handler = _handleWebReferencesHistorical,
                        DisabledToolTip = null,
                        EnabledToolTip = "Search Web Reference Sites"
                    };

                    // Toolbar order: Add, Edit, Delete, then the three reports, then Case Data.
                    HistoricalOptions = new System.Collections.ObjectModel.ReadOnlyCollection<CommandOption>(
                        new List<CommandOption>
                        {
                            _optionAdd,
                            _optionEdit,
                            _optionDelete,
                            _optionPrint,
                            _optionDueLetter,
                            _optionProfile,
                            _optionCaseData
                        });

                    // Three separate separator instances let each be hidden on its own. separator2
                    // is in the visit and selection groups so it disappears together with Visit
                    // Detail.
                    DropdownItem separator1 = DropdownItem.Separator();
                    DropdownItem separator2 = DropdownItem.Separator();
                    DropdownItem separator3 = DropdownItem.Separator();

                    HistoricalContextMenuOptions = new System.Collections.ObjectModel.ReadOnlyCollection<DropdownItem>(
                        new List<DropdownItem>
                        {
                            _optionAdd,
                            _optionEdit,
                            _optionDelete,
                            separator1,
                            _optionPrint,
                            _optionDueLetter,
                            _optionProfile,
                            _optionCaseData,
                            separator2,
                            _optionDisplayVisitDetail,
                            separator3,
                            _optionWebReferences
                        });

                    _hideIfNoVisitIEN = new DropdownItem[]
                    {
                        separator2,
                        _optionDisplayVisitDetail
                    };

                    _requiresSelectedHistoricalItem = new DropdownItem[]
                    {
                        _optionDelete,
                        _optionEdit,
                        separator2,
                        _optionDisplayVisitDetail
                    };

                    _requiresUnlockedHistoricalItem = new DropdownItem[]
                    {
                        _optionDelete,
                        _optionEdit
                    };

                    _requiresWriteAccess = new DropdownItem[]
                    {
                        _optionAdd,
                        _optionDelete,
                        _optionEdit
                    };

                    // Assignment inside the array initializer stores each option in its field as
                    // well, so the update method can toggle them directly.
                    _contraindicationsContextMenuItems = new CommandOption[]
                    {
                        _contraindicationAdd = new CommandOption
                        {
                            Name = "Add Contraindication",
                            Enabled = false,
                            Handler = _handleContraindicationAdd
                        },
                        _contraindicationDelete = new CommandOption
                        {
                            Name = "Delete Contraindication",
                            Enabled = false,
                            Handler = _handleContraindicationDelete
                        }
                    };

                    // Lock is applied only when the manager key is missing.
                    if (!_allowCaseDataEdit)
                        _optionCaseData.Lock();

                    // REFRESH uses a fixed name. The other three subscriptions pass delegates, so
                    // the name is computed from the current patient handle.
                    _events = new VcEvents(typeof(MainViewModel));
                    _events.Subscribe("REFRESH", _handleRefreshEvent);
                    _events.Subscribe(() => _pccImmEventName, _handlePccImmEvent, true, false);
                    _events.Subscribe(() => _refusalEventName, _handleRefusalEvent, true, false);
                    _events.Subscribe(() => _contraindicationEventName, _handleContraindicationEvent, true, false);
                    _events.OnPatientChanged += _events_OnPatientChanged;
                    _events.OnEncounterChanged += _events_OnEncounterChanged;

                    // Hooks the debounced writer and makes the timer one-shot, so each Start
                    // produces at most one write.
                    _configSaveDelayTimer.Elapsed += _configSaveDelayTimer_Elapsed;
                    _configSaveDelayTimer.AutoReset = false;

                    // Registries must be loaded before the history load below, which reads the
                    // last entry's state code.
                    Registries = ImmunizationRepo.GetRegistries();

                    // Column settings are loaded before the data, and PatientIsSelected is set
                    // before the reload and the option refresh that read it.
                    HistoricalConfiguration = PreferencesRepo.GetHistoricalGridConfig();
                    PatientIsSelected = Context.Patient.IsSelected();
                    _reloadAllData();
                    _updateHistoricalItemsCommands();
                }
                catch (Exception ex)
                {
                    ex.AddData(this);
                    MessageService.ErrorMessage(ex, "Error while loading Immunizations Component");
                }
            }
        }

        private void _loadAllData()
        {
            using (Performance.PerformanceTrack.Track())
            {
                // With no patient, nothing is loaded and an outstanding forecast request is
                // cancelled. Because _reloadAllData clears first, deselecting the patient leaves
                // every list empty.
                if (!Context.Patient.IsSelected())
                {
                    _cancelForecastRequest();
                    return;
                }
                // In asynchronous mode, the forecast request is issued first so it runs while
                // contraindications and history load synchronously. Each loader catches its own
                // errors, so one failure does not stop the others.
                _loadForecast();
                _loadContraindications();
                _loadImmunizationHistory();
            }
        }
        
        private void _loadContraindications()
        {
            try
            {
                var contraindications = ImmunizationRepo.GetContraindications(Context.Patient.Handle);
                // The list is replaced with a new collection rather than updated in place, so the
                // setter's notification tells views to rebind.
                Contraindications = new ObservableCollection<Contraindication>(contraindications);
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error loading contraindications");
            }
        }

        private void _loadForecast()
        {
            try
            {
                // Synchronous mode assigns the result directly and does not cancel anything or set
                // the busy flag.
                if (DesignSettings.SynchronousForecasts)
                {
                    Forecast = ImmunizationRepo.RequestForecastSync(Context.Patient.Handle);
                    return;
                }

                // In asynchronous mode: cancel any outstanding request, clear the old forecast,
                // set the busy flag, then store the new handle. The result or error callback
                // clears the flag.
                _cancelForecastRequest();
                Forecast = null;
                ForecastBeingRequested = true;
                _forecastRequestHandle = ImmunizationRepo.RequestForecastAsync(
                    Context.Patient.Handle,
                    _handleForecastResult,
                    _handleForecastError);
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error requesting forecast");
            }
        }
        
        private void _loadImmunizationHistory()
        {
            try
            {
                // Uses the last registry's state code, or an empty string when there are no
                // registries.
                var stateCode = Registries.LastOrDefault()?.StateCode ?? "";
                var report = ImmunizationRepo.GetImmunizationHistory(Context.Patient.Handle, stateCode);
                
                // Assigning through the setter keeps the selected row when it still exists. If
                // this load fails, the registry statuses keep their previous values.
                ImmunizationHistory = new ObservableCollection<HistoricalImmunization>(report.Immunizations);
                _setRegistryStatuses(report);
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error loading immunization history");
            }
        }

        private void _performSecurityCheck()
        {
            try
            {
                // Asks for four keys and one parameter in a single call, and all decisions below
                // are made from that one result.
                var securityCheck = ImmunizationRepo.CheckSecurity(
                    new[]
                    {
                        "PROVIDER",
                        "BGOZ VIEW ONLY",
                        "BIZ EDIT PATIENTS",
                        "BIZ MANAGER"
                    },
                    new[]
                    {
                        "FENBEBEX DISABLE IMM EDITING"
                    });

                var immEditingParam = securityCheck.FindParameter("FENBEBEX DISABLE IMM EDITING");

                // Checks run in priority order: the view-only key, then the lack of both
                // edit-granting keys, then the parameter set on the user, then the parameter set
                // on a user class. The first match becomes the reason. Example: a user with both
                // the provider key and the view-only key is read-only because of the view-only
                // key.
                if (securityCheck.HasKey("BGOZ VIEW ONLY"))
                    ReadOnlyModeReason = "You have the 'BGOZ VIEW ONLY' security key";
                else if (!securityCheck.HasKey("PROVIDER") && !securityCheck.HasKey("BIZ EDIT PATIENTS"))
                    ReadOnlyModeReason = "You do not have the 'PROVIDER' key or the 'BIZ EDIT PATIENTS' key";
                else if (immEditingParam.UserHasParameter)
                    ReadOnlyModeReason = "You have been assigned the 'FENBEBEX DISABLE IMM EDITING' parameter";
                else if (immEditingParam.HasClassWithParameter)
                    ReadOnlyModeReason = $"You are a member of the user class '{immEditingParam.ClassWithParameter}' which has been assigned the 'FENBEBEX DISABLE IMM EDITING' parameter";
                else
                    ReadOnlyModeReason = null;

                // A null reason means write access. Case Data access is decided separately, by the
                // manager key alone.
                ReadOnlyMode = ReadOnlyModeReason != null;
                _allowCaseDataEdit = securityCheck.HasKey("BIZ MANAGER");
            }
            catch (Exception ex)
            {
                // Any failure leaves the component read-only with the error text as the reason,
                // and Case Data is disabled.
                _allowCaseDataEdit = false;
                ReadOnlyMode = true;
                ReadOnlyModeReason = "Error while checking user security keys: " + (ex.Message ?? "Error");
                MessageService.ErrorMessage(ex);
            }
        }

        /// <summary>
        /// Clears first, so stale data never stays on screen, even when no patient is selected and
        /// nothing is loaded.
        /// </summary>
        private void _reloadAllData()
        {
            _clearAllData();
            _loadAllData();
        }

        private void _searchForSelectedForecast(object parameter)
        {
            try
            {
                if (_alertReadOnlyMode())
                    return;

                // A null parameter is ignored. The forecast item becomes the selected forecast
                // before the search opens.
                if (parameter == null) return;
                SelectedForecasterResult = parameter as ForecastItem;

                var vaccineName = SelectedForecasterResult.VaccineName;
                // Removes a trailing ",NOS" (four characters) before prefilling the search.
                // Example: "Influenza,NOS" becomes "Influenza".
                if (vaccineName.EndsWith(",NOS"))
                    vaccineName = vaccineName.Substring(0, vaccineName.Length - 4);

                // Uses the same scope rule as a manual add: global only when there is no encounter
                // or it is locked.
                var scope = !Context.Encounter.IsSelected() || Context.Encounter.Locked
                    ? VaccineSearchScope.GlobalOnly
                    : DesignSettings.DefaultVaccineSearch;
                var searchDialog = VaccineSearchDialog.Present(scope, vaccineName);

                if (searchDialog.Canceled)
                    return;

                // Follows the same cancel and save handling as _handleHistoricalAdd, but the
                // search is prefilled with the due vaccine's name.
                var addResult = VaccineEditView.Present(searchDialog.SelectedVaccine, DesignSettings);
                _handleSaveResult(addResult);
            }
            catch (VaccineEntryCanceledException ex)
            {
                LogService.Error(ex);
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error in vaccine search/add operation");
            }
        }

        private void _setRegistryStatuses(ImmunizationHistoryReport report)
        {
            try
            {
                // Statuses with the same message are merged. Example: registries A and B both
                // reporting "Up to date" give "A, B: Up to date".
                var statusGroups = report.RegistryStatuses
                    .GroupBy(x => x.Message);

                var formattedMessages = new List<string>();
                foreach (var group in statusGroups)
                {
                    var message = group.Key;
                    var registryNames = string.Join(", ", group.Select(x => x.RegistryName));
                    // When the joined names are blank, for example a single entry with no registry
                    // name, the message is shown on its own.
                    if (string.IsNullOrWhiteSpace(registryNames))
                        formattedMessages.Add(message);
                    else
                        formattedMessages.Add($"{registryNames}: {message}");
                }

                RegistryStatuses = formattedMessages;
                // Errors are not grouped: each becomes one line, prefixed with its registry name
                // when there is one.
                RegistryErrors = report.RegistryErrors
                    .Select(x => string.IsNullOrWhiteSpace(x.RegistryName) ? x.Message : $"{x.RegistryName}: {x.Message}")
                    .ToList();
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex);
            }
        }

        private void _showStateImmunizationProfile(StateRegistry registry)
        {
            try
            {
                // The "All" entry's StateCode holds semicolon-separated codes. Each state is
                // queried separately and the reports are joined into one composite.
                if (registry.Name == "All")
                {
                    // If registry is All, query each state in the State Code list then concatenate the outputs into a composite report and print it
                    var reports = new List<string>();

                    foreach (var state in registry.StateCode.Split(';'))
                        reports.Add(ImmunizationRepo.GetStateImmunizationProfile(Context.Patient.Handle, state));

                    // A control character between blank lines separates the reports. The same
                    // character is passed to CreateReportBox along with the composite text.
                    var report = string.Join($"\n\n\n{'\u001C'}\n", reports);
                    VCPrinter.CreateReportBox(report, "State Immunization Profile (All)", $"{'\u001C'}", true, true, "", "");
                }
                else
                {
                    // A single registry shows its profile in a modal box titled with its state
                    // code.
                    var text = ImmunizationRepo.GetStateImmunizationProfile(Context.Patient.Handle, registry.StateCode);
                    VCPrinter.ModalReportBox(text, $"State Immunization Profile ({registry.StateCode})", true, "", "");
                }

            }
            catch (Exception ex)
            {
                ex.AddData(nameof(registry), registry);
                MessageService.ErrorMessage(ex, "Error showing state immunization profile");
            }
        }

        private void _updateContraindicationsContextMenuCommands()
        {
            if (_contraindicationsContextMenuItems == null)
                return;

            // Read-only mode takes precedence, and both options show the read-only reason as their
            // tooltip.
            if (ReadOnlyMode)
            {
                _contraindicationDelete.Enabled = _contraindicationAdd.Enabled = false;
                _contraindicationDelete.DisabledToolTip = _contraindicationAdd.DisabledToolTip = ReadOnlyModeReason;
            }
            else if (Context.Patient.IsSelected())
            {
                // With a patient selected, Add is enabled and Delete depends on a contraindication
                // being selected.
                _contraindicationAdd.Enabled = true;
                _contraindicationDelete.Enabled = SelectedContraindication != null;
                if (!_contraindicationDelete.Enabled)
                    _contraindicationDelete.DisabledToolTip = "No contraindication selected";
            }
            else
            {
                // With no patient, both options are disabled with a "No patient selected" tooltip.
                _contraindicationDelete.Enabled = _contraindicationAdd.Enabled = false;
                _contraindicationDelete.DisabledToolTip = _contraindicationAdd.DisabledToolTip = "No patient selected";
            }
        }

        private void _updateHistoricalItemsCommands()
        {
            var isPatientSelected = Context.Patient.IsSelected();

            // Starts from a base state: every entry is visible and is enabled only when a patient
            // is selected. With no patient, the method returns here, leaving every entry disabled.
            foreach (var option in HistoricalContextMenuOptions)
            {
                option.Visibility = Visibility.Visible;
                option.DisabledToolTip = isPatientSelected
                    ? null
                    : "No patient selected";
                option.Enabled = isPatientSelected;
            }

            if (!isPatientSelected)
                return;

            var isItemSelected = SelectedHistoricalItem != null;
            var isLocked = isItemSelected && SelectedHistoricalItem.Locked;

            // With no row selected, the selection-dependent entries are collapsed, disabled and
            // given the not-selected tooltip.
            if (!isItemSelected)
            {
                foreach (var doesNotApply in _requiresSelectedHistoricalItem)
                {
                    doesNotApply.Visibility = Visibility.Collapsed;
                    doesNotApply.Enabled = false;
                    doesNotApply.DisabledToolTip = DISABLE_NOT_SELECTED;
                }
            }
            else
            {
                foreach (var requiresUnlocked in _requiresUnlockedHistoricalItem)
                {
                    // Edit and Delete are disabled only for a locked row, and they stay visible.
                    if (!isLocked) continue;
                    requiresUnlocked.Enabled = false;
                    requiresUnlocked.DisabledToolTip = DISABLE_LOCKED;
                }

                // A blank VisitIEN collapses Visit Detail and its separator.
                if (string.IsNullOrWhiteSpace(SelectedHistoricalItem.VisitIEN))
                {
                    // Hide certain actions if the VisitIEN is null/empty (defer, refusal)
                    foreach (var hideVisitDependentItem in _hideIfNoVisitIEN)
                        hideVisitDependentItem.Visibility = Visibility.Collapsed;
                }
            }

            // Read-only is applied last and overrides earlier tooltips. Example: for a locked row
            // in read-only mode, Edit ends up showing the read-only reason rather than the locked
            // message.
            if (!ReadOnlyMode)
                return;

            foreach (var requiresWrite in _requiresWriteAccess)
            {
                requiresWrite.Enabled = false;
                requiresWrite.DisabledToolTip = ReadOnlyModeReason;
            }
        }
    }
}
