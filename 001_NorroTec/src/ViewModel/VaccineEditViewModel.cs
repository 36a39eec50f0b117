/*
 * Drives the add/edit vaccination dialog. A constructor picks where the vaccine comes from: a
 * search result for a new entry, or an existing record for an edit. It then sets
 * SelectedVaccineStatus, whose setter loads the matching editor panel. Each status gets its own
 * panel and panel view model, built once on first use and cached, so switching status back and
 * forth keeps what was typed. The dialog listens to the active panel's view model to enable saving
 * and show its validation message, and Save hands off to that panel. Vaccine defaults and
 * contraindications come from the immunization repository and are cached per vaccine IEN.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using NorroTec.Base;
using NorroTec.Interface.ViewModel;
using NorroTec.Model;
using NorroTec.Repository;
using NorroTec.Util;
using NorroTec.View;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.UI.Controls;
using RENSAVIO.Common.Util;
using RENSAVIO.Common.VueCentric;

namespace NorroTec.ViewModel
{
    public class VaccineEditViewModel : BaseDialogViewModel, ISaveCommandProvider, ICloseCommandProvider
    {
        public const string VIEW_TITLE_ADD = "Add Vaccine";
        public const string VIEW_TITLE_EDIT = "Edit Vaccine";

        private const string CAN_SAVE_ID = "CanSave";

        /// <summary>
        /// Defaults lookups keyed by vaccine IEN, so the add constructor, the Current panel and a
        /// later vaccine change all share one server call per vaccine.
        /// </summary>
        private readonly Dictionary<string, DefaultsLookupResults> _cachedDefaults = new Dictionary<string, DefaultsLookupResults>();
        private VaccineEditPanelViewBase _activeEditorPanel;
        private bool _canChangeVaccine = true;
        private bool _canEditVaccineStatus;
        /// <summary>
        /// Mirrors the active panel's AllFieldsValid. SaveCommand's can-execute reads it, and only
        /// _notifyCanSaveChanged refreshes it.
        /// </summary>
        private bool _canSave;
        /// <summary>
        /// Cached per-status panels. Each stays null until that status is first shown, and
        /// _selectVaccine can set the Current and Historical ones back to null to force a rebuild.
        /// </summary>
        private VaccineEditCurrentView _currentView;
        private DesignSettings _ds;
        private HistoricalImmunization _existingImmunization;
        private EnumSelectorFilter _filterDelegate;
        private VaccineEditHistoricalView _historicalView;
        private bool _isEdit;
        private VaccineEditNotDoneView _refusalView;
        private VaccineSearchResult _searchResult;
        private VaccineStatus _selectedVaccineStatus;

        private string _viewTitle;

        /// <summary>
        /// Does work only inside the WPF designer, where it loads an editor panel for a placeholder
        /// vaccine; at run time every field keeps its default.
        /// </summary>
        public VaccineEditViewModel()
        {
            if (ProgramContext.IsWpfDesigner)
            {
                _searchResult = new VaccineSearchResult
                {
                    Name = "WPF Designer Vaccine Name",
                    CVX = -1,
                    IEN = "WPF Designer Vaccine IEN",
                    Inactive = false
                };
                _canChangeVaccine = true;
                _loadEditorPanel();
            }
        }

        /// <summary>
        /// Add path. Defaults are fetched, which also caches them, and contraindications are
        /// confirmed before any panel exists; declining throws VaccineEntryCanceledException.
        /// Setting SelectedVaccineStatus last builds the first panel. For example, an active
        /// vaccine with a selected, unlocked encounter starts as Current; an inactive vaccine, or
        /// no selected encounter, starts as Historical.
        /// </summary>
        public VaccineEditViewModel(VaccineSearchResult searchResult, DesignSettings ds)
        {
            ViewTitle = VIEW_TITLE_ADD;

            _ds = ds;
            _searchResult = searchResult;
            CanEditVaccineStatus = true;
            var defaults = _getDefaults(searchResult);
            if (!_checkContraindications(defaults, searchResult.Name)) throw new VaccineEntryCanceledException("User canceled entry due to contraindications");

            // Default to current if allowed
            SelectedVaccineStatus = !searchResult.Inactive
                                    && Context.Encounter.IsSelected()
                                    && !Context.Encounter.Locked
                                    ? VaccineStatus.Current
                                    : VaccineStatus.Historical;
        }

        /// <summary>
        /// Edit path. The record fixes the status, and CanEditVaccineStatus stays false, so the
        /// status filter disables every option. Refusal records open as NotDone, records with
        /// VisitCat "E" as Historical, and all others as Current. _searchResult stays null, so
        /// panels are built from the existing record.
        /// </summary>
        public VaccineEditViewModel(HistoricalImmunization existingImmunization, DesignSettings ds)
        {
            _isEdit = true;
            ViewTitle = VIEW_TITLE_EDIT;
            _ds = ds;
            _existingImmunization = existingImmunization;
            CanEditVaccineStatus = false;

            if (existingImmunization.RecordType == HistoricalRecordType.Refusal)
            {
                ViewTitle = "Edit Immunization Not Provided / Refused";
                SelectedVaccineStatus = VaccineStatus.NotDone;
            }
            else
            {
                if (existingImmunization.VisitCat == "E")
                {
                    ViewTitle = "Edit Historical Immunization";
                    SelectedVaccineStatus = VaccineStatus.Historical;
                }
                else
                {
                    ViewTitle = "Edit Immunization";
                    SelectedVaccineStatus = VaccineStatus.Current;
                }
            }
        }

        public VaccineEditPanelViewBase ActiveEditorPanel
        {
            get => _activeEditorPanel;
            set
            {
                _activeEditorPanel = value;
                NotifyPropertyChanged(nameof(ActiveEditorPanel));
            }
        }

        public bool CanChangeVaccine
        {
            get => _canChangeVaccine;
            set
            {
                _canChangeVaccine = value;
                NotifyPropertyChanged(nameof(CanChangeVaccine));
            }
        }

        public bool CanEditVaccineStatus
        {
            get => _canEditVaccineStatus;
            set
            {
                _canEditVaccineStatus = value;
                NotifyPropertyChanged(nameof(CanEditVaccineStatus));
            }
        }

        public override ICommand CloseCommand
        {
            get
            {
                return GetCommand(nameof(CloseCommand), x => CloseParent());
            }
        }

        public EnumSelectorFilter FilterVaccineStatus
        {
            get
            {
                // Created once and reused, so the RequestRefilter call in _selectVaccine acts on
                // the same filter instance the status selector receives.
                return _filterDelegate ?? (_filterDelegate = new EnumSelectorFilter(_filterVaccineStatus));
            }
        }

        public override bool IsClosing { get; protected set; }

        public override ICommand SaveCommand
        {
            get
            {
                // CAN_SAVE_ID is the name _notifyCanSaveChanged raises so this command's
                // can-execute is read again.
                return GetCommand(nameof(SaveCommand), _save, x => _canSave, CAN_SAVE_ID);
            }
        }

        /// <summary>
        /// Becomes true only after the panel's Save returns without throwing, so callers can tell a
        /// save from a close.
        /// </summary>
        public bool Saved { get; private set; }

        public VaccineStatus SelectedVaccineStatus
        {
            get => _selectedVaccineStatus;
            set
            {
                _selectedVaccineStatus = value;
                NotifyPropertyChanged(nameof(SelectedVaccineStatus));
                // Every assignment reloads the panel, even one to the same value. Because panels
                // are cached, this mostly rewires the event handler and refreshes the save state.
                _loadEditorPanel();
            }
        }

        public ICommand SelectVaccineCommand
        {
            get
            {
                // Enabled by CanChangeVaccine and queried again when that property changes.
                return GetCommand(nameof(SelectVaccineCommand), _selectVaccine, x => CanChangeVaccine, nameof(CanChangeVaccine));
            }
        }

        /// <summary>
        /// Prefers the picked search result, so after a vaccine change during an edit the new name
        /// shows instead of the record's.
        /// </summary>
        public string VaccineName => _searchResult?.Name ?? _existingImmunization.Vaccine ?? "No Vaccine Selected";

        public string ValidationFailureMessage => ActiveEditorPanel?.VM.ValidationFailureMessage;

        public string ViewTitle
        {
            get => _viewTitle;
            set
            {
                _viewTitle = value;
                NotifyPropertyChanged(nameof(ViewTitle));
            }
        }

        /// <summary>
        /// Returns true if the user confirmed to continue entry. False if they canceled.
        /// </summary>
        private static bool _checkContraindications(DefaultsLookupResults defaults, string vaccineName)
        {
            // No contraindications means no prompt. Otherwise each reaction goes on its own line
            // after an arrow, and only a Yes answer continues.
            if (defaults.Contraindications.Count == 0) return true;
            string contraindications = string.Join(Environment.NewLine, defaults.Contraindications.Select(x => "--> " + x.Reaction));
            string message = "The patient has the following contraindications for " + vaccineName + ":\r\n\r\n" + contraindications + "\r\n\r\nDo you wish to continue?";
            var result = MessageService.Ask(message, title: "ALERT: Contraindications Exist");
            if (result != InteractionResult.Yes) return false;
            return true;
        }

        /// <summary>
        /// Creates a fresh panel and view model for the current status. With a search result the
        /// view model starts from that vaccine, and the Current one also gets the cached defaults.
        /// Without one it starts from the existing record. Callers cache the result, so this runs
        /// at most once per status until a cached panel is cleared.
        /// </summary>
        private VaccineEditPanelViewBase _buildCurrentView()
        {
            VaccineEditPanelViewBase controlView;
            VaccineEditPanelViewModelBase viewModel;
            switch (SelectedVaccineStatus)
            {
                case VaccineStatus.Current:
                    controlView = new VaccineEditCurrentView();
                    viewModel = _searchResult != null
                                    ? new VaccineEditPanelCurrentViewModel(_searchResult, _getDefaults(_searchResult).Defaults)
                                    : new VaccineEditPanelCurrentViewModel(_existingImmunization);
                    break;

                case VaccineStatus.Historical:
                    controlView = new VaccineEditHistoricalView();
                    viewModel = _searchResult != null
                                    ? new VaccineEditPanelHistoricalViewModel(_searchResult)
                                    : new VaccineEditPanelHistoricalViewModel(_existingImmunization);
                    break;

                case VaccineStatus.NotDone:
                    controlView = new VaccineEditNotDoneView();
                    viewModel = _searchResult != null
                                    ? new VaccineEditPanelNotDoneViewModel(_searchResult)
                                    : new VaccineEditPanelNotDoneViewModel(_existingImmunization);
                    break;

                default:
                    throw new NotImplementedException($"Unsupported Vaccine Status: {SelectedVaccineStatus}");
            }
            controlView.DataContext = viewModel;
            return controlView;
        }

        /// <summary>
        /// Runs for each selector option. When status editing is off, every option is disabled.
        /// Otherwise only Current can be disabled: for an inactive vaccine, then for no selected
        /// encounter, then for a locked visit, and the first failing check sets the tooltip. Any
        /// other outcome clears an earlier tooltip, since the same item is refiltered after a
        /// vaccine change.
        /// </summary>
        private void _filterVaccineStatus(EnumSelectorItem item)
        {
            if (!CanEditVaccineStatus)
            {
                item.IsEnabled = false;
                return;
            }

            if (((VaccineStatus)item.Value).Equals(VaccineStatus.Current))
            {
                if (_searchResult?.Inactive ?? false)
                {
                    item.IsEnabled = false;
                    item.Tooltip = "The selected vaccine is Inactive";
                    return;
                }

                if (!Context.Encounter.IsSelected())
                {
                    item.IsEnabled = false;
                    item.Tooltip = "No encounter selected";
                    return;
                }

                if (Context.Encounter.Locked)
                {
                    item.IsEnabled = false;
                    item.Tooltip = "Visit is locked";
                    return;
                }
            }

            item.IsEnabled = true;
            item.Tooltip = null;
        }

        private DefaultsLookupResults _getDefaults(VaccineSearchResult searchResult)
        {
            try
            {
                // A null search result, as on the edit path, yields null defaults instead of an
                // error.
                if (searchResult == null) return null;

                string vaccineIen = searchResult.IEN;
                string vaccineName = searchResult.Name;

                // Because we'll be using these IEN values as keys, we need to make sure they won't be empty
                if (vaccineIen == null || vaccineName == null)
                {
                    var ex = new InvalidOperationException("Vaccine data did not contain a name and/or IEN");
                    ex.AddData(nameof(searchResult), searchResult);
                    throw ex;
                }

                // A cache hit skips the server call. Only successful lookups are stored, so a
                // failed lookup is tried again next time.
                if (_cachedDefaults.TryGetValue(vaccineIen, out DefaultsLookupResults existing)) return existing;

                var result = ImmunizationRepo.GetImmunizationDefaults(Context.Patient.Handle, vaccineIen, vaccineName);
                _cachedDefaults.Add(vaccineIen, result);
                return result;
            }
            catch (Exception ex)
            {
                // Attaches the search result to whatever was thrown, then rethrows with the
                // original stack.
                ex.AddData(searchResult);
                throw;
            }
        }

        /// <summary>
        /// Keeps the dialog in step with the active panel. A change to AllFieldsValid recomputes
        /// the save state, and a change to ValidationFailureMessage is raised again under this view
        /// model's property of the same name.
        /// </summary>
        private void _handleEditorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VaccineEditPanelViewModelBase.AllFieldsValid))
            {
                _notifyCanSaveChanged();
            }
            else if (e.PropertyName == nameof(VaccineEditPanelViewModelBase.ValidationFailureMessage))
                NotifyPropertyChanged(nameof(ValidationFailureMessage));
        }

        private void _loadEditorPanel()
        {
            try
            {
                // Panels are cached and reused, so the outgoing panel's handler must be removed.
                // Without this, a panel shown twice would fire the handler twice, and a hidden
                // panel could still change the save state.
                if (ActiveEditorPanel != null) ActiveEditorPanel.VM.PropertyChanged -= _handleEditorPropertyChanged;

                VaccineEditPanelViewBase currentView;
                switch (SelectedVaccineStatus)
                {
                    case VaccineStatus.Current:
                        // Each status builds its panel once and keeps it, so values entered under
                        // one status survive switching away and back.
                        currentView = _currentView ?? (_currentView = (VaccineEditCurrentView)_buildCurrentView());
                        break;

                    case VaccineStatus.Historical:
                        currentView = _historicalView ?? (_historicalView = (VaccineEditHistoricalView)_buildCurrentView());
                        break;

                    case VaccineStatus.NotDone:
                        currentView = _refusalView ?? (_refusalView = (VaccineEditNotDoneView)_buildCurrentView());
                        break;

                    default:
                        throw new NotImplementedException($"Unrecognized vaccine status: {SelectedVaccineStatus}");
                }

                ActiveEditorPanel = currentView;

                // Parent and handler are attached on every activation, pairing with the removal at
                // the top.
                ActiveEditorPanel.VM.SetParent(this);
                ActiveEditorPanel.VM.PropertyChanged += _handleEditorPropertyChanged;

                // The new panel may have a different message and validity from the old one, and no
                // property change on it would announce that, so both are raised here.
                NotifyPropertyChanged(nameof(ValidationFailureMessage));
                _notifyCanSaveChanged();
            }
            catch (Exception ex)
            {
                ex.AddData(nameof(SelectedVaccineStatus), SelectedVaccineStatus);
                ex.AddData(nameof(_searchResult), _searchResult);
                ex.AddData(nameof(_existingImmunization), _existingImmunization);
                MessageService.ErrorMessage(ex, "Error Loading Editor Panel");
            }
        }

        private void _notifyCanSaveChanged()
        {
            // With no active panel, saving is off.
            _canSave = ActiveEditorPanel?.VM.AllFieldsValid ?? false;
            NotifyPropertyChanged(CAN_SAVE_ID);
        }

        // Fires the panel's save method, closes the dialog if successful.
        private void _save(object parameter)
        {
            try
            {
                // If the panel's Save throws, the error is shown, the dialog stays open and Saved
                // stays false.
                ActiveEditorPanel.VM.Save();
                Saved = true;
                CloseParent();
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "Error saving vaccine info");
            }
        }

        private void _selectVaccine(object parameter)
        {
            VaccineSearchDialog searchBox = null;
            try
            {
                if (!CanChangeVaccine) return;

                // Historical entries search all vaccines; other statuses start from the
                // DefaultVaccineSearch in the design settings.
                var scope = SelectedVaccineStatus == VaccineStatus.Historical
                                ? VaccineSearchScope.All
                                : _ds.DefaultVaccineSearch;
                searchBox = VaccineSearchDialog.Present(scope, null, Parent as Window);
                if (searchBox.Canceled) return;

                var newResult = searchBox.SelectedVaccine;
                // While editing a Current record, an inactive vaccine is refused and the search
                // reopens in the scope the user last chose. Cancelling at any point leaves the
                // vaccine unchanged. New entries accept inactive vaccines and are moved to
                // Historical further down.
                while (newResult.Inactive && _isEdit && SelectedVaccineStatus == VaccineStatus.Current)
                {
                    MessageService.WarnMessage($"The vaccine is inactive and cannot be selected while editing a Current immunization.\n\n{newResult.Name}\n\nVaccines can be reactivated under the BI Manager Menu (MGR-->VAC)", "Cannot Select Inactive Vaccine");
                    searchBox = VaccineSearchDialog.Present(searchBox.Scope, null, Parent as Window);
                    if (searchBox.Canceled) return;
                    newResult = searchBox.SelectedVaccine;
                }

                // Check contraindications for new entries. If editing an immunization, assume they're already aware of the ones in the record and don't complicate things.
                var defaults = _getDefaults(newResult);
                if (!_isEdit && !_checkContraindications(defaults, newResult.Name)) return;

                _searchResult = newResult;
                NotifyPropertyChanged(nameof(VaccineName));

                // Every panel already built is re-seeded from the new vaccine and its defaults.
                // Panels not yet built read _searchResult when they are created.
                foreach (var panel in new VaccineEditPanelViewBase[] { _historicalView, _currentView, _refusalView })
                {
                    if (panel != null)
                    {
                        ((VaccineEditPanelViewModelBase)panel.DataContext).InitializeFrom(newResult, defaults.Defaults);
                    }
                }

                // A new inactive vaccine can't stay Current. The Current and Historical panels are
                // dropped and the status moves to Historical, whose setter rebuilds that panel
                // from the new search result. The NotDone panel is kept.
                if (!_isEdit && newResult.Inactive && SelectedVaccineStatus == VaccineStatus.Current)
                {
                    _currentView = null;
                    _historicalView = null;
                    SelectedVaccineStatus = VaccineStatus.Historical;
                }

                // Whether Current is available depends on the vaccine's Inactive flag, so the
                // status options are evaluated again.
                FilterVaccineStatus.RequestRefilter();
            }
            catch (Exception ex)
            {
                ex.AddData(this);
                if (searchBox != null) ex.AddData("Selection Result VM", searchBox.DataContext);
                MessageService.ErrorMessage(ex, "Error selecting vaccine");
            }
        }
    }
}
