/*
 * Drives the E&M code picker. It loads the service types, fills each type's service levels and
 * each level's options from the repository on first use, and marks the options whose CPT codes are
 * already on the selected visit. When the user checks or unchecks an option, it writes or removes
 * a CPT through the repository, unless read-only mode or one of two guard flags is set. Each write
 * records its VFile IEN, so the VISIT.<encounter>.CPT event it causes is recognised and skipped,
 * while CPT events from other screens update the cached CPT list and checkboxes. Encounter changes
 * and REFRESH events clear everything and rebuild it through _reloadAllData.
 */
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.UI;
using RENSAVIO.Common.Util;
using RENSAVIO.Common.VueCentric.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using EAndMWPF.Context;
using EAndMWPF.Model;
using EAndMWPF.Repository;
using EAndMWPF.Util;
using EAndMWPF.Views;

namespace EAndMWPF.ViewModel
{
    public class EMViewModel : ViewModelCore, IDisposable
    {
        private IContextProvider _context;
        private VcEvents _events;

        /// <summary>
        /// True while Option_IsSelectedChanged is running, so the IsActivated changes that handler
        /// makes itself (reverting, unchecking conflicting options) do not start a second save or
        /// delete.
        /// </summary>
        private bool _processingOptionSelection;

        private string _readOnlyModeReason;
        private IEMRepository _repository;
        private ServiceType _selectedTypeOfService;

        /// <summary>
        /// True while code, not the user, sets IsActivated (marking from the cache or applying an
        /// external event); Option_IsSelectedChanged returns at once while it is set, and it is
        /// always reset in a finally block.
        /// </summary>
        private bool _skipOptionSelectionProcessing;
        /// <summary>
        /// Stop code of the selected encounter, or empty when there is none; an empty value forces
        /// patient type Both.
        /// </summary>
        private string _stopCode;

        private List<ServiceType> _typesOfService;

        private string _versionText;

        private ICommand _viewLongCPTCommand;

        /// <summary>
        /// Constructor intended only for designer use
        /// </summary>
        [Obsolete("Intended for designer use only")]
        public EMViewModel()
            : this(new DummyEMRepository(), new DummyDataContextProvider())
        {
        }

        /// <summary>
        /// CPTs currently on the visit, each pairing a CPT code with its VFile IEN; this decides
        /// which options show as checked and which IEN _delete removes.
        /// </summary>
        private List<CPT> _activeCPTs = new List<CPT>();
        /// <summary>
        /// Both means the patient type is unknown, and then no option is shaded as a priority code.
        /// </summary>
        private PatientType                 _currentPatientType = PatientType.Both;
        /// <summary>
        /// VFile IENs this view saved or deleted itself; the matching change event is consumed once
        /// and removed instead of being applied a second time.
        /// </summary>
        private List<string>                _expectedAddEventFileIenS = new List<string>();
        private List<string>                _expectedDeleteEventFileIenS = new List<string>();
        private ObservableCollection<EMOption> _visibleEMOptions = new ObservableCollection<EMOption>();

        /// <summary>
        /// A null repository is replaced with EMRepository; context must not be null because its
        /// event is subscribed at once. TypesOfService must be assigned before _reloadAllData,
        /// since _clearData loops over it.
        /// </summary>
        public EMViewModel(IEMRepository repository, IContextProvider context)
        {
            _repository = repository ?? new EMRepository();
            _context =    context;
            _context.EncounterChanged += _reloadAllData;

            // Event subscriptions exist only under EHR. The CPT event name is passed as a delegate
            // that reads _context.EncounterIEN each time it is called, rather than as a fixed
            // string.
            if(ProgramContext.IsEhr)
            {
                _events =                   new VcEvents(typeof(EMViewModel));
                _events.Subscribe("REFRESH", (eventType, eventStub) => _reloadAllData(null, null));
                _events.Subscribe(() => "VISIT." + _context.EncounterIEN + ".CPT", (eventType, eventStub) => _handleChangeOfCPT(eventType, eventStub), false, true);
            }



            TypesOfService = _repository.GetServiceTypes();

            // Hidden types are removed by IEN before any level is loaded, so a default level that
            // points at them falls back to the first tab in _initializeServiceLevels.
            if(_repository.HideEmergencyServiceType())
            {
                //Emergency Dept: 2
                TypesOfService.Remove(TypesOfService.First(x => x.IEN == "2"));
            }

            if(_repository.HideHospitalServiceType())
            {
                //Hospital Inpatient : 4
                TypesOfService.Remove(TypesOfService.First(x => x.IEN == "4"));
            }

            // The security check runs first, so ReadOnlyMode is settled before options are loaded
            // and their change handlers are attached.
            _performSecurityCheck();
            _reloadAllData(null, null);
        }

        public System.Windows.Forms.Control ContainingControl        { get; set; }

        public Window Owner { get; set; }

        /// <summary>
        /// Set only by _performSecurityCheck and never cleared afterwards.
        /// </summary>
        public bool ReadOnlyMode { get; private set; }

        public string ReadOnlyModeReason
        {
            get => _readOnlyModeReason;
            private set
            {
                _readOnlyModeReason = value;
                NotifyPropertyChanged(nameof(ReadOnlyModeReason));
            }
        }

        public ServiceType SelectedTypeOfService
        {
            get => _selectedTypeOfService;
            // Setting a type loads its levels the first time and always refreshes VisibleEMOptions
            // to that type's selected level.
            set
            {
                _selectedTypeOfService = value;
                _populateServiceLevels(_selectedTypeOfService);
                NotifyPropertyChanged(nameof(SelectedTypeOfService));
            }
        }

        /// <summary>
        /// Scales with the number of tabs at 160 per type; six types give 960.
        /// </summary>
        public double ServiceTypeUiSwtichThreshold => TypesOfService.Count * 160d;

        public List<ServiceType> TypesOfService
        {
            get { return _typesOfService; }
            // Unhooks the old list's SelectedServiceLevelChanged handlers before hooking the new
            // list, so a replaced list no longer drives option loading; the new value must not be
            // null.
            set
            {
                if(_typesOfService != null)
                {
                    foreach(var item in _typesOfService)
                        item.SelectedServiceLevelChanged -= Tos_SelectedServiceLevelChanged;
                }

                _typesOfService = value;

                foreach(ServiceType item in _typesOfService)
                    item.SelectedServiceLevelChanged += Tos_SelectedServiceLevelChanged;

                NotifyPropertyChanged(nameof(TypesOfService));
            }
        }

        /// <summary>
        /// Built from the executing assembly version on first read and cached after that.
        /// </summary>
        public string VersionText => _versionText ?? (_versionText = $"E&M Version: {Assembly.GetExecutingAssembly().GetName().Version}");

        public ICommand ViewLongCPTCommand => _viewLongCPTCommand ?? (_viewLongCPTCommand = new CommandRelay(x => _displayLongCPT(x as EMOption)));

        public ObservableCollection<EMOption> VisibleEMOptions
        {
            get { return _visibleEMOptions; }
            set
            {
                _visibleEMOptions = value;
                NotifyPropertyChanged(nameof(VisibleEMOptions));
            }
        }

        public void Dispose()
        {
            _events.TryDispose(true);
            _context.TryDispose(true);
            _clearData();
        }

        /// <summary>
        /// Returns true when the option needs no time or the user entered one. A dialog value of 0
        /// is treated as cancel, so zero minutes can never be saved; the entered minutes stay on
        /// the option for SaveCPT.
        /// </summary>
        private bool _acceptableTimeEntry(EMOption option)
        {
            if(!option.RequiresTotalTime) return true;
            var timeView = TimeEntryView.ShowDialog(option, Owner);

            if(timeView.SelectedValue == 0) return false; //user canceled

            option.UserEnteredTime = timeView.SelectedValue;
            return true;
        }

        /// <summary>
        /// Clearing SelectedServiceLevel raises SelectedServiceLevelChanged, and the handler sees
        /// null and just empties VisibleEMOptions. Levels, and the options loaded into them, are
        /// dropped, so the next selection fetches them again.
        /// </summary>
        private void _clearData()
        {
            VisibleEMOptions.Clear();
            _expectedAddEventFileIenS.Clear();
            _expectedDeleteEventFileIenS.Clear();
            foreach(var item in TypesOfService)
                {
                item.ServiceLevels.Clear();
                item.SelectedServiceLevel = null;
                }

            _activeCPTs.Clear();
        }

        /// <summary>
        /// Uses the first cached CPT with the option's code. If there is none, it was already
        /// removed (for example by an external delete event) and nothing is sent. Otherwise the
        /// VFile IEN is deleted, dropped from the cache and recorded, so the delete event that
        /// follows is ignored.
        /// </summary>
        private void _delete(EMOption option)
        {
            CPT cptInfo = _activeCPTs.FirstOrDefault(x => x.CPTCode == option.CPTCode);

            if(cptInfo == null)
            {
                LogService.Debug("Could not locate the IEN associated with CPT '" + option.CPTCode + "'. This usually indicates that the item was deleted through an event.", "CPT not found in cache");
                return;
            }

            _repository.DeleteCPT(cptInfo.VFileIEN);
            _activeCPTs.Remove(cptInfo);
            _expectedDeleteEventFileIenS.Add(cptInfo.VFileIEN);
        }

        /// <summary>
        /// Any failure, including a null option from the command, is shown as an error and not
        /// thrown. Without an owner window, the dialog is attached to the process main window.
        /// </summary>
        private void _displayLongCPT(EMOption option)
        {
            try
            {
                if(option == null) throw new ArgumentNullException($"{nameof(option)} is null");

                string name = _repository.GetLongCPTName(option.CPTCode).ToTitleCase();

                var view = new LongCPTView($"{option.CPTCode}: {name}")
                    {
                    Owner = Owner
                    };
                if(view.Owner == null) view.AttachToProcessMainWindow();
                view.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error displaying long CPT name");
            }
        }

        /// <summary>
        ///     Some categories include options which are mutually exclusive; handle that logic here. Also see:
        ///     <see cref="ServiceLevel.IsSingleSelection" />
        ///     <see cref="ServiceLevel.IsSingleSelectionForNewEstablished" />
        /// </summary>
        private void _enforceSingleSelection(EMOption selectedOption)
        {
            List<EMOption> optionsToUnselect;

            // Example: with IsSingleSelectionForNewEstablished, activating a New option deletes
            // and unchecks an activated Established option in the same level, while options marked
            // Both stay checked; activating a Both option clears nothing.
            if(selectedOption.Parent.IsSingleSelection)
                optionsToUnselect = selectedOption.Parent.Options
                    .Where(x => x.IsActivated)
                    .Where(x => x != selectedOption)
                    .ToList();
            else if(selectedOption.Parent.IsSingleSelectionForNewEstablished && selectedOption.NewOrEstablished != PatientType.Both)
                optionsToUnselect = selectedOption.Parent.Options
                    .Where(x => x.NewOrEstablished != PatientType.Both && x.IsActivated)
                    .Where(x => x != selectedOption)
                    .ToList();
            else return;

            // Each conflicting option is deleted on the server before it is unchecked. The uncheck
            // happens while _processingOptionSelection is set, so it does not trigger a second
            // delete.
            foreach(var item in optionsToUnselect)
            {
                _delete(item);
                item.IsActivated = false;
            }
        }

        /// <summary>
        /// Applies CPT add and delete events from any screen to the cache and the checkboxes.
        /// Events for another encounter, or arriving with no encounter selected, are ignored.
        /// </summary>
        private void _handleChangeOfCPT(string eventType, string eventStub)
        {
            try
            {
                if(string.IsNullOrEmpty(_context.EncounterIEN)) return;

                //Parse event type

                var    cptEventInfo = new RpcResult(eventType, '.');
                // eventType is split on '.' with an empty slot at index 0, so "VISIT.123.CPT"
                // gives P(2) = "123".
                string encounterIen = cptEventInfo.P(2);

                //Get encounter IEN and exit out if not for this encounter
                if(encounterIen != _context.EncounterIEN) return;

                //Parse events.Stub for other event info:
                var cptFileMapping = new RpcResult(eventStub);

                // The stub is '^'-delimited: piece 1 is the VFile IEN, piece 3 the file flag ("0"
                // add, "2" delete) and piece 4 the CPT code. If any of these is empty, the event
                // is dropped.
                string cptVFileIen = cptFileMapping.P(1);
                string fileIndxFlg = cptFileMapping.P(3);
                string cptCode =     cptFileMapping.P(4);
                //If any of the required values are missing then exit out
                if(!(!string.IsNullOrEmpty(cptVFileIen) && !string.IsNullOrEmpty(fileIndxFlg)) || string.IsNullOrEmpty(cptCode)) return;

                // Stops the checkbox updates below from being handled as user clicks that would
                // save or delete again.
                _skipOptionSelectionProcessing = true;

                //Add or remove the CPT from the list
                if(fileIndxFlg == "0")
                {
                    // An add that this view made is consumed once; otherwise the CPT is cached
                    // unless its VFile IEN is already present. Either way, every loaded level is
                    // then re-marked from the cache.
                    if(_expectedAddEventFileIenS.Contains(cptVFileIen))
                    {
                        _expectedAddEventFileIenS.Remove(cptVFileIen);
                    }
                    else
                    {
                        if(_activeCPTs.All(x => x.VFileIEN != cptVFileIen))
                            _activeCPTs.Add(new CPT(cptCode, cptVFileIen));
                    }

                    //Update check boxes on existing grid
                    foreach(var st in TypesOfService)
                        foreach(var sl in st.ServiceLevels)
                            _updateOptionsWithActiveCPTs(sl.Options);
                }
                else if(fileIndxFlg == "2")
                {
                    // Only one matching expected entry is removed, so the list stays in step with
                    // the deletes that were issued.
                    if(_expectedDeleteEventFileIenS.Contains(cptVFileIen))
                    {
                        _expectedDeleteEventFileIenS.Remove(cptVFileIen); //We initiated this delete, so other windows are already aware of it
                        return;
                    }

                    //We don't know if this CPT code was deleted through our Window or someone else's

                    _activeCPTs.RemoveAll(x => x.VFileIEN == cptVFileIen);

                    //Update the options on the visible grid, since it could have shown the CPT:
                    foreach(var st in TypesOfService)
                        foreach(var sl in st.ServiceLevels)
                        {
                            // Only the first option with the code in each level is unchecked;
                            // levels not loaded yet are marked from the cache when they load.
                            EMOption opt = sl.Options.FirstOrDefault(x => x.CPTCode == cptCode);
                            if(opt != null) opt.IsActivated = false;
                        }
                }
                //Else we are ignoring this event, as it has a file indicator we're not familiar with
            }
            catch(Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error processing event "+eventType);
            }
            finally
            {
                _skipOptionSelectionProcessing = false;
            }
        }

        /// <summary>
        /// Asks for the default levels by stop code with an empty type IEN, and the first returned
        /// level's ServiceTypeIEN picks the tab. With no levels, or a tab that was hidden, the
        /// first tab and its first level are used.
        /// </summary>
        private void _initializeServiceLevels(string stopCode, string serviceTypeIEN)
        {
            List<ServiceLevel> levels = _repository.GetServiceLevels(stopCode, serviceTypeIEN ?? "");

            if(levels.Count == 0)
            {
                //Failed initialization -- choose first top left entry with first service level, if any
                SelectedTypeOfService = TypesOfService.First();
                SelectedTypeOfService.SelectedServiceLevel = SelectedTypeOfService.ServiceLevels.FirstOrDefault();
            }
            else
            {
                ServiceType selected =  TypesOfService.FirstOrDefault(x => x.IEN == levels[0].ServiceTypeIEN);

                if(selected == null)
                {
                    SelectedTypeOfService = TypesOfService.First();
                    SelectedTypeOfService.SelectedServiceLevel =
                        SelectedTypeOfService.ServiceLevels.FirstOrDefault();
                    LogService.Warn(
                        "The default E&M type of " +
                        "service configured for this encounter (" +
                        levels[0].ServiceTypeIEN +
                        ") does not match a visible tab." + "\n\n" +
                        "This indicates that the default type of service for this encounter is suppressed by one of these XPAR parameters:" + "\n\n" +
                        "FENBEBEX E&M SUPPRESS ER CODES" + "\n" +
                        "FENBEBEX E&M SUPPRESS HOSP CODES" + "\n\n" +
                        "This is a configuration error and must be corrected by an RPMS administrator.",
                        "Misconfigured E&M Parameters");
                }
                else
                {
                    // Levels are filled before the type is selected, so the setter finds
                    // ServiceLevels non-empty, skips a second fetch and only refreshes
                    // VisibleEMOptions.
                    _populateServiceLevels(selected, levels);
                    SelectedTypeOfService = selected;
                }
            }
        }

        /// <summary>
        /// Collects every reason that applies instead of stopping at the first, joining them one
        /// per line; with no reasons, editing stays enabled.
        /// </summary>
        private void _performSecurityCheck()
        {
            //BGOZ VIEW ONLY: Editing Disabled
            //PROVIDER: Allow Editing
            //BGOZ VCPT EDIT: Allow Editing
            //FENBEBEX DISABLE E&M EDITING: If assigned to the user or the user's class, set to Read Only

            SecurityKeyCheck check = _repository.CheckSecurity(new []{ "BGOZ VIEW ONLY", "PROVIDER", "BGOZ VCPT EDIT"}, new[]{ "FENBEBEX DISABLE E&M EDITING"});

            var reasons = new List<string>();

            if(check.HasKey("BGOZ VIEW ONLY")) reasons.Add("You have the 'BGOZ VIEW ONLY' security key");
            if(!check.HasKey("PROVIDER") && !check.HasKey("BGOZ VCPT EDIT")) reasons.Add("You do not have the 'PROVIDER' key or the 'BGOZ VCPT EDIT' key");
            var    param = check.FindParameter("FENBEBEX DISABLE E&M EDITING");
            if(param.UserHasParameter) reasons.Add("You have been assigned the 'FENBEBEX DISABLE E&M EDITING' parameter");
            if(param.HasClassWithParameter) reasons.Add("You are a member of the user class '" + param.ClassWithParameter + "' which has been assigned the 'FENBEBEX DISABLE E&M EDITING' parameter");

            if(reasons.Count == 0) return;

            ReadOnlyMode = true;

            ReadOnlyModeReason = string.Join("\n", reasons);
        }

        /// <summary>
        /// The cache is cleared first, so a failed lookup or a missing patient or encounter leaves
        /// it empty and no option appears checked.
        /// </summary>
        private void _populateCurrentCPTs()
        {
            try
            {
                _activeCPTs.Clear();
                if(_context.PatientSelected && _context.EncounterSelected)
                    _activeCPTs = _repository.GetCPTs(_context.DFN, _context.EncounterIEN);
            }
            catch(Exception ex)
            {
                MessageService.ErrorMessage("Error populating current CPT codes for visit", ex);
            }
        }

        /// <summary>
        ///     Populates <see cref="_currentPatientType" />. Use this over plain _repository.GetPatientType(_context.DFN) because
        ///     it
        ///     stubs out Established/New if there is no selected visit.
        /// </summary>
        private void _populatePatientType()
        {
            // Depends on _stopCode, so it must run after _reloadAllData has set it.
            if(!_context.EncounterSelected || string.IsNullOrEmpty(_stopCode))
            {
                _currentPatientType = PatientType.Both;
                return;
            }

            _currentPatientType = _repository.GetPatientType(_context.DFN);
        }

        /// <summary>
        /// Loads a type's levels only once until _clearData empties them; levels passed in by
        /// _initializeServiceLevels replace the fetch. Levels with no options are removed and each
        /// gets its Parent. Selecting the first level raises SelectedServiceLevelChanged, which
        /// loads that level's options.
        /// </summary>
        private void _populateServiceLevels(ServiceType st, IEnumerable<ServiceLevel> levels = null)
        {
            try
            {
                if(!_context.EncounterSelected || st == null || st.ServiceLevels.Count > 0) return;

                //Populate service levels (optionally pre-populated if Initialized)
                st.ServiceLevels.AddRange(levels ?? _repository.GetServiceLevels(_stopCode, st.IEN));

                st.ServiceLevels.RemoveAll(x => x.AvailableOptionCount == 0);
                foreach(ServiceLevel item in st.ServiceLevels)
                    item.Parent = st;
                st.SelectedServiceLevel = st.ServiceLevels.FirstOrDefault();
            }
            catch(Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error while populating E&M service levels");
            }
            finally
            {
                // Runs on every path, including the early return, so the grid always shows the
                // current type's selected level or nothing.
                if(st?.SelectedServiceLevel?.Options == null)
                    VisibleEMOptions.Clear();
                else
                    VisibleEMOptions = new ObservableCollection<EMOption>(st.SelectedServiceLevel.Options);
            }
        }

        /// <summary>
        /// Order matters. The stop code feeds the patient type and the level lookup, and CPTs must
        /// be cached before levels load so new options are marked as they arrive. With no
        /// encounter, it stops after clearing.
        /// </summary>
        private void _reloadAllData(object sender, EventArgs e)
        {
            try
            {
                _clearData();
                _stopCode =                 _context.EncounterSelected ? _repository.GetStopCode(_context.EncounterIEN) : "";
                if(!_context.EncounterSelected) return;
                _populatePatientType();
                _populateCurrentCPTs();
                _initializeServiceLevels(_stopCode, null);
                // Marks the shown level again once the cache, patient type and levels are all in
                // place.
                _updateOptionsWithActiveCPTs(SelectedTypeOfService.SelectedServiceLevel?.Options);
            }
            catch(Exception ex)
            {
                MessageService.ErrorMessage(ex, "E&M - Error reloading data");
            }
        }

        /// <summary>
        /// Called only after the user checked the option. The returned CPT is cached and its VFile
        /// IEN recorded, so the add event it causes is consumed instead of being cached twice.
        /// </summary>
        private void _save(EMOption option)
        {
            //Saving the CPT does not cause the IsActivated state to change, we know the user's intent at this point:
            var cpt = _repository.SaveCPT(
                _context.DFN,
                _context.EncounterIEN,
                option);

            //Check for valid VFileIEN:
            if(string.IsNullOrEmpty(cpt.VFileIEN))
            {
                MessageService.ErrorMessage("The server response did not contain a VFileIEN value. Your entry was not saved", "Invalid server response");
                // This uncheck happens under _processingOptionSelection, so no delete is attempted
                // for the unsaved option.
                option.IsActivated = false;
                return;
            }

            //Update our CPT collection, to prevent double variables
            _activeCPTs.Add(cpt);

            //Inform our event handler to expect this file number
            _expectedAddEventFileIenS.Add(cpt.VFileIEN);
        }

        /// <summary>
        ///     Updates EMOption IsActivated and IsPriorityCode properties based on which CPT codes are currently active. Generally
        ///     this method retrieves the data once per PatientType/EncounterChange, then calls this method to update the UI.
        /// </summary>
        private void _updateOptionsWithActiveCPTs(IEnumerable<EMOption> options)
        {
            try
            {
                // Reached when the selected type has no selected level.
                if(options == null)
                {
                    LogService.Debug("Existing CPTs could not be marked: no EMOptions provided");
                    return;
                }

                // Keeps these programmatic IsActivated changes from being saved or deleted.
                _skipOptionSelectionProcessing = true;

                foreach(EMOption option in options)
                {
                    // Add-only options always start unchecked, so each check adds a new CPT; other
                    // options are checked when any cached CPT has the same code.
                    if(option.AddOnly) option.IsActivated = false;
                    else option.IsActivated =                                  _activeCPTs.Any(x => x.CPTCode == option.CPTCode);

                    //If we don't know the patient type then don't color shade, otherwise, if the option's patient type doesn't match our existing patient type then color it:
                    if(_currentPatientType == PatientType.Both) option.IsPriorityCode = false;
                    else option.IsPriorityCode =                                   option.NewOrEstablished == _currentPatientType;
                }
            }
            catch(Exception ex)
            {
                MessageService.ErrorMessage("Error matching existing CPTs to grid options", ex);
            }
            finally
            {
                _skipOptionSelectionProcessing = false;
            }
        }

        #region Event Handlers/Partials

        /// <summary>
        /// Ignores changes made by code, nested changes and any change in read-only mode. A check
        /// saves and then clears conflicting options; an uncheck deletes.
        /// </summary>
        private void Option_IsSelectedChanged(object sender, EventArgs e)
        {
            if(_skipOptionSelectionProcessing || _processingOptionSelection || ReadOnlyMode) return;

            var option = (EMOption) sender;

            try
            {
                _processingOptionSelection = true;

                // Unchecking an add-only option is reverted without deleting anything.
                if(option.AddOnly && !option.IsActivated)
                {
                    option.IsActivated = true;
                    return;
                }

                // A time-based option is unchecked and not saved when the time dialog is
                // cancelled.
                if(option.IsActivated && !_acceptableTimeEntry(option))
                {
                    option.IsActivated = false;
                    return;
                }

                if(option.IsActivated)
                {
                    _save(option);
                    // A save the server did not confirm has unchecked the option again: nothing to clear.
                    if(option.IsActivated) _enforceSingleSelection(option);
                }
                else
                    _delete(option);
            }
            catch(RpcResultException ex)
            {
                MessageService.ErrorMessage(ex, "Error saving E&M Option change");
                option.IsActivated = !option.IsActivated; //Return to the original state since we couldn't save
            }
            catch(Exception ex)
            {
                // Other failures are only reported, and the checkbox keeps the user's state.
                MessageService.ErrorMessage(ex, "Error handling E&M Option selection");
            }
            finally
            {
                _processingOptionSelection = false;
            }
        }

        /// <summary>
        /// Loads a level's options the first time it is selected and keeps them on the level. Sort
        /// order uses the current patient type, add-only is inherited from the level, and
        /// checkboxes are marked from the cached CPTs before the change handler is attached, so the
        /// initial marking never saves.
        /// </summary>
        private void Tos_SelectedServiceLevelChanged(object sender, EventArgs e)
        {
            var st = (ServiceType) sender;
            try
            {
                ServiceLevel selectedSl = st.SelectedServiceLevel;
                if(selectedSl == null || selectedSl.Options.Count > 0) return;
                List<EMOption> options = _repository.GetOptions(selectedSl.Parent.IEN, selectedSl.IEN, _context.DFN);
                EMOption.CalculateSortSequences(options, _currentPatientType);

                foreach(EMOption eMOption in options)
                {
                    // Shading is cleared here and recomputed by _updateOptionsWithActiveCPTs
                    // below.
                    eMOption.IsPriorityCode = false;
                        if(selectedSl.AddOnly) eMOption.AddOnly = true;
                    }

                selectedSl.Options.AddRange(options);

                //Init defaults
                foreach(EMOption eMOption in options)
                    eMOption.Parent = selectedSl;

                //Update existing CPT codes with this new screen of options
                _updateOptionsWithActiveCPTs(options);

                // In read-only mode no handler is attached, so toggling an option never reaches
                // the repository.
                if(!ReadOnlyMode)
                {
                    //Assign toggle event
                    foreach(EMOption eMOption in options)
                        eMOption.IsSelectedChanged += Option_IsSelectedChanged;
                }
            }
            catch(Exception ex)
            {
                MessageService.ErrorMessage("Error processing change in selected service level", ex);
            }
            finally
            {
                // Always refreshes the grid, including when the level was already loaded or is
                // null.
                if(st.SelectedServiceLevel?.Options == null)
                    VisibleEMOptions.Clear();
                else
                    VisibleEMOptions = new ObservableCollection<EMOption>(st.SelectedServiceLevel.Options);
            }
        }

        #endregion Event Handlers/Partials
    }
}
