/*
 * Backs a dialog that records a vaccination given earlier or elsewhere. Its constructors fill the
 * form either from an existing HistoricalImmunization being edited or from a chosen
 * VaccineSearchResult for a new entry, falling back to the current provider and encounter from the
 * VueCentric context. Every setter of a required field reruns _checkRequiredFields, which rebuilds
 * ValidationFailureMessage and AllFieldsValid; the _initialized flag keeps those checks silent
 * until a constructor has finished filling the fields. Two commands open modal provider and
 * location search dialogs whose picks flow back through the same setters. Save hands the whole
 * view model to VaccinationSerializationModel, stores it through ImmunizationRepo and closes the
 * parent dialog.
 */
using NorroTec.Base;
using NorroTec.Model;
using NorroTec.Repository;
using NorroTec.View;
using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Interop;
using VueCentric = RENSAVIO.Common.VueCentric;

namespace NorroTec.ViewModel {
    /// <summary>
    /// Dialog connected to VaccineEditPanelHistoricalView for adding/editing historical vaccinations
    /// </summary>
    public class VaccineEditPanelHistoricalViewModel : VaccineEditPanelViewModelBase {

        /// <summary>
        /// Backing field for DocumentedByName, the free text in the provider box; it can drift from
        /// _documentedBy.Name when the user types.
        /// </summary>
        private string _administeredByName;
        private string _adminNotes;
        private Provider _documentedBy;
        private DateTime? _eventDate;
        /// <summary>
        /// True after constructor has completed initialization, false beforehand
        /// </summary>
        private bool _initialized;
        private bool _isEdit;
        private string _knownSiteLabel;
        /// <summary>
        /// Starts as GARRALIN, so IsGarralinLocation reads true and a location lookup is required
        /// until the type is switched to Outside.
        /// </summary>
        private HistoricalLocation _locationType = HistoricalLocation.GARRALIN;
        private string _outsideLocationName;
        private string _patientIEN;
        private Location _selectedLocation;
        private string _selectedLocationName;
        private string _vaccine;
        private string _vaccineIEN;


        /// <summary>
        /// Marks the model initialized at once, so the first validation pass runs on empty fields;
        /// with the default GARRALIN type it reports the missing Documented By person, location
        /// lookup and event date together.
        /// </summary>
        public VaccineEditPanelHistoricalViewModel() : base() {
            _initialized = true;
            _checkRequiredFields();
        }

        /// <summary>
        /// Constructor for when editing an existing vaccination
        /// </summary>
        /// <param name="historical"></param>
        public VaccineEditPanelHistoricalViewModel(HistoricalImmunization historical) : base(historical) {
            // Setters called below run _checkRequiredFields, which returns early while
            // _initialized is still false, so no messages are built from a half-copied record.
            IsEdit = true;

            this.VaccineIen = historical.ImmunizationIEN;
            this.Vaccine = historical.Vaccine;
            this.VFileIEN = historical.VFileIEN;

            // A stored provider IEN keeps the original documenter; a blank one falls back to the
            // logged-in provider from Provider.Current.
            if (!String.IsNullOrEmpty(historical.ProviderIEN))
                this.DocumentedBy = new Provider(historical.ProviderIEN, historical.ProviderName);
            else
                this.DocumentedBy = Provider.Current();

            this.AdminNotes = historical.AdminNotes;
            // The visit is the selected encounter's handle, or an empty string when no encounter
            // is selected.
            this.VisitIEN = VueCentric.Context.Encounter.IsSelected() ? VueCentric.Context.Encounter.Handle.ToString() : "";

            // External records switch the type to Outside before the location branch below, so
            // their location text goes to OutsideLocationName.
            if (historical.IsExternal) {
                this.IsGarralinLocation = false;
                this.LocationType = HistoricalLocation.Outside;
            }
            
            // Only a GARRALIN record whose LocIEN parses as an int becomes a Location object;
            // every other case puts the name text in OutsideLocationName, and a GARRALIN record
            // with a non-numeric LocIEN keeps its type, so validation reports the missing lookup.
            if (this.IsGarralinLocation && int.TryParse(historical.LocIEN, out int locIEN))
                this.SelectedLocation = new Location(locIEN, historical.Location);
            else
                this.OutsideLocationName = historical.Location;

            // Records with no event date use their visit date instead.
            this.EventDate = historical.EventDate ?? historical.VisitDate;

            // Validation is switched on only now that every field is loaded, then run once
            // explicitly to publish the result.
            _initialized = true;

            _checkRequiredFields();
            KnownSiteLabel = ImmunizationRepo.GetLabelForKnownSites();
        }

        public VaccineEditPanelHistoricalViewModel(VaccineSearchResult selected) : base(selected) {
            //This constructor is for adding new items
            IsEdit = false;
            // Runs before _initialized is set, so the Vaccine change here does not validate yet.
            InitializeFrom(selected, null);
            DocumentedBy = Provider.Current();

            // Set before VisitIEN and the location flag below, so the IsGarralinLocation
            // assignment already triggers a validation pass through the LocationType setter.
            _initialized = true;

            // Without a selected encounter VisitIEN stays null here, whereas the edit constructor
            // stores an empty string.
            if (VueCentric.Context.Encounter.IsSelected())
                this.VisitIEN = VueCentric.Context.Encounter.Handle.ToString();


            // The patient's VFC info decides whether a new entry starts as a GARRALIN location or
            // an outside one.
            var vfcInfo = ImmunizationRepo.GetVFCInfo(VueCentric.Context.Patient.Handle);
            this.IsGarralinLocation = vfcInfo.IsGarralinSite;

            _checkRequiredFields();

            KnownSiteLabel = ImmunizationRepo.GetLabelForKnownSites();
        }







        #region Public properties






        /// <summary>
        /// Notes from the administrator to be put in the exam text
        /// </summary>
        public string AdminNotes {
            get => _adminNotes;
            set {
                _adminNotes = value;
                this.NotifyPropertyChanged(nameof(AdminNotes));
            }
        }

        /// <summary>
        /// The selected name for who is documenting the vaccination
        /// </summary>
        public Provider DocumentedBy {
            get => _documentedBy;
            set {
                _documentedBy = value;
                this.NotifyPropertyChanged(nameof(DocumentedBy));
                // Copying the provider's name into DocumentedByName keeps the two equal, which
                // clears the 'altered' message; a null provider gives an empty name and the 'No
                // Documented By' message.
                this.DocumentedByName = _documentedBy?.Name ?? "";
            }
        }

        /// <summary>
        /// The text that is visible on the name combobox; changing this should clear the selection
        /// </summary>
        public string DocumentedByName {
            get => _administeredByName;
            set {
                // Text that doesn't exactly match DocumentedBy.Name fails validation: with
                // DocumentedBy named "SMITH,JOHN" and the box holding "SMITH", 'Documented By has
                // been altered' is reported until a provider is picked again.
                _administeredByName = value;

                this.NotifyPropertyChanged(nameof(DocumentedByName));
                _checkRequiredFields();
            }
        }

        public DateTime? EventDate {
            get => _eventDate;
            set {
                _eventDate = value;

                this.NotifyPropertyChanged(nameof(EventDate));
                _checkRequiredFields();
            }
        }

        public bool IsEdit {
            get => _isEdit;
            set {
                _isEdit = value;

                this.NotifyPropertyChanged(nameof(IsEdit));
            }
        }

        /// <summary>
        /// Whether the site of vaccination is an GARRALIN-associated location
        /// </summary>
        public bool IsGarralinLocation {
            // Derived from LocationType rather than stored, so the two never disagree; setting it
            // writes LocationType, whose setter also revalidates.
            get => LocationType == HistoricalLocation.GARRALIN;
            set {
                LocationType = value ? HistoricalLocation.GARRALIN : HistoricalLocation.Outside;
                NotifyPropertyChanged(nameof(IsGarralinLocation));
                NotifyPropertyChanged(nameof(IsOutsideLocation));
            }
        }

        public bool IsOutsideLocation => !IsGarralinLocation;

        /// <summary>
        /// Label for the searchable site for names of known tribal entities
        /// </summary>
        public string KnownSiteLabel {
            get => _knownSiteLabel;
            set {
                _knownSiteLabel = value;
                NotifyPropertyChanged(nameof(KnownSiteLabel));
            }
        }

        /// <summary>
        /// Type of location of vaccination; GARRALIN or external
        /// </summary>
        public HistoricalLocation LocationType {
            get => _locationType;
            set {
                _locationType = value;
                this.NotifyPropertyChanged(nameof(LocationType));
                this.NotifyPropertyChanged(nameof(IsGarralinLocation));
                this.NotifyPropertyChanged(nameof(IsOutsideLocation));
                // Revalidates because switching the type changes which location field is required.
                _checkRequiredFields();
            }
        }


        /// <summary>
        /// The manually entered location if external
        /// </summary>
        public string OutsideLocationName {
            get => _outsideLocationName;
            set {
                _outsideLocationName = value;
                this.NotifyPropertyChanged(nameof(OutsideLocationName));
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// Falls back to the current patient's handle from the VueCentric context when no IEN is
        /// held.
        /// </summary>
        public string PatientIEN => _patientIEN ?? VueCentric.Context.Patient.Handle.ToString();

        /// <summary>
        /// Search for a new person to document a vaccine
        /// </summary>
        public ICommand SearchForDocumentedByPerson => GetCommand(nameof(SearchForDocumentedByPerson),
                                                                  _searchForDocumentedByPerson,
                                                                  x => true);
        /// <summary>
        /// Lookup a new location name based on the known entries in PCC
        /// </summary>
        public ICommand SearchForLocationCommand => GetCommand(
            nameof(SearchForLocationCommand), 
            _searchForLocation, 
            x => LocationType == HistoricalLocation.GARRALIN,
            nameof(LocationType)
            );


        /// <summary>
        /// The location object corresponding to the selected name if internal
        /// </summary>
        public Location SelectedLocation {
            get => _selectedLocation;
            set {
                _selectedLocation = value;
                this.NotifyPropertyChanged(nameof(SelectedLocation));
                // Copying the name into SelectedLocationName is what triggers revalidation after a
                // lookup, since this setter does not call _checkRequiredFields itself.
                SelectedLocationName = _selectedLocation?.Name;
            }
        }

        /// <summary>
        /// The name of the selected location if internal or the manually entered string if external
        /// </summary>
        public string SelectedLocationName {
            get => _selectedLocationName;
            set {
                _selectedLocationName = value;

                this.NotifyPropertyChanged(nameof(SelectedLocationName));
                _checkRequiredFields();
            }
        }


        /// <summary>
        /// Name of selected vaccine
        /// </summary>
        public string Vaccine {
            get => _vaccine;
            set {
                _vaccine = value;

                this.NotifyPropertyChanged(nameof(Vaccine));
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// IEN of the vaccine in the V IMMUNIZATION file if editing an existing one
        /// </summary>
        public string VaccineIen {
            get => _vaccineIEN;
            set {
                _vaccineIEN = value;
                this.NotifyPropertyChanged(nameof(VaccineIen));
            }
        }

        public string VFileIEN { get; set; }
        public string VisitIEN { get; set; }


        #endregion Public properties













        #region Public Functions
        /// <summary>
        /// Copies the search result's IEN and name; the Vaccine setter revalidates only once
        /// _initialized is true.
        /// </summary>
        public override void InitializeFrom(VaccineSearchResult searchResult, ImmunizationDefaults defaults) {
            VaccineIen = searchResult.IEN;
            Vaccine = searchResult.Name;
        }

        /// <summary>
        /// The parent dialog is closed only if building the serialization model and saving it
        /// through ImmunizationRepo both return without throwing.
        /// </summary>
        public override void Save() {
            try {
                var serializer = new VaccinationSerializationModel(this);

                ImmunizationRepo.Save(serializer);

                _closeParent();
            }
            catch(Exception e) {
                // The view model is attached to the exception before it is rethrown, so the caller
                // gets the form's state with the failure, and the dialog stays open.
                e.AddObject(this);
                throw;
            }
        }


        #endregion Public Functions

        #region Private methods
        /// <summary>
        /// Called by every required-field setter; the message list is rebuilt from scratch on each
        /// call.
        /// </summary>
        private void _checkRequiredFields() {
            if (!_initialized)
                return;

            List<string> messages = new List<string>();
            // A null provider and a name mismatch are alternatives, so at most one provider
            // message is added.
            if (DocumentedBy == null)
                messages.Add("No Documented By person is selected.");
            else if (DocumentedBy.Name != DocumentedByName)
                messages.Add("Documented By has been altered");
                

            // Only the location matching LocationType is required: GARRALIN needs a looked-up
            // SelectedLocation, Outside needs a non-whitespace OutsideLocationName, and at most
            // one location message is added.
            if(LocationType == HistoricalLocation.GARRALIN && SelectedLocation == null)
                messages.Add("Selection location type is GARRALIN but no location lookup has been performed");
            else if(LocationType == HistoricalLocation.Outside && String.IsNullOrWhiteSpace(OutsideLocationName))
                messages.Add("No location name entered");

            if (!EventDate.HasValue)
                messages.Add("No Event Date selected");

            // Messages are joined one per line; an empty list yields null rather than an empty
            // string, and AllFieldsValid is true exactly then. Example: an Outside entry with no
            // date and no name gives two lines and AllFieldsValid false.
            ValidationFailureMessage = messages.Count == 0 ? null : String.Join(Environment.NewLine, messages);

            AllFieldsValid = ValidationFailureMessage == null;
        }


        private void _searchForDocumentedByPerson(object obj) {
            try {
                // The dialog opens seeded with the text currently in the provider box, owned by
                // the parent view when that is a BaseDialogView.
                ProviderSearchDialog lookup = new ProviderSearchDialog(this.DocumentedByName, this.Parent as BaseDialogView);

                lookup.ShowDialog();

                // Cancelling leaves the current provider and typed text untouched.
                if (lookup.Canceled)
                    return;

                // Going through the DocumentedBy setter refreshes DocumentedByName and
                // revalidates.
                this.DocumentedBy = lookup.SelectedProvider;

            }
            catch(Exception e) {
                // Search errors are shown to the user with the typed name attached rather than
                // propagated.
                e.AddData(nameof(DocumentedByName), DocumentedByName);
                MessageService.ErrorMessage(e, "Error during search");
            }
        }


        private void _searchForLocation(object obj) {
            try {
                // Seeded with the current location name; the command's can-execute check allows
                // this only while LocationType is GARRALIN.
                var lookup = new LocationSearchDialog(this.SelectedLocationName, this.Parent as BaseDialogView);

                lookup.ShowDialog();

                if (lookup.Canceled)
                    return;

                // Assigned through the setter so SelectedLocationName and validation update.
                SelectedLocation = lookup.SelectedLocation;
            }
            catch(Exception e) {
                e.AddData(nameof(SelectedLocationName), SelectedLocationName);
                MessageService.ErrorMessage(e,"Error during search");
            }
        }

        #endregion Private methods







    }
}
