/*
 * Backs the form that enters a new vaccination for the selected encounter or edits an existing
 * one. The history constructor copies every stored field and matches the stored text against
 * repository lists for eligibilities, lots, reactions and dose overrides. The new-vaccination
 * constructor takes its defaults from the encounter, the current user and the site's eligibility
 * info, then InitializeFrom applies the chosen vaccine and its defaults. Setters for required
 * fields call _checkRequiredFields, which stays inactive until a constructor sets _initialized and
 * from then on keeps the inherited validation message and AllFieldsValid current. Provider fields
 * are filled through search dialogs, and Save optionally stores a contraindication before saving
 * the vaccination and closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using NorroTec.Base;
using NorroTec.Model;
using NorroTec.Repository;
using NorroTec.View;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;

namespace NorroTec.ViewModel
{
    /// <summary>
    /// VM for new or existing VUECentric Encounter immunizations, namely <see cref="EditPanelCurrent"/>
    /// </summary>
    public class VaccineEditPanelCurrentViewModel : VaccineEditPanelViewModelBase
    {
        #region CONSTRUCTION AND SHUTDOWN

        /// <summary>
        /// Create a viewmodel 
        /// </summary>
        public VaccineEditPanelCurrentViewModel()
        {
        }

        /// <summary>
        /// For editing an existing vaccination
        /// </summary>
        /// <param name="historical"></param>
        public VaccineEditPanelCurrentViewModel(HistoricalImmunization historical) : base(historical)
        {
            int parsed;

            // Setting IsEdit to true also stops lot expiration warnings from being set for this
            // record.
            IsEdit = true;

            VisitIEN = historical.VisitIEN;
            VFileIEN = historical.VFileIEN;
            // VaccineIen comes from the record's immunization IEN and is the key later passed when
            // a contraindication is saved.
            VaccineIen = historical.ImmunizationIEN;
            LocationIEN = historical.LocIEN;

            // An ordering provider is created only when the record has one; otherwise it stays
            // null and validation reports it as missing.
            if (!string.IsNullOrWhiteSpace(historical.OrderingProviderIEN))
                OrderingProvider = new Provider(historical.OrderingProviderIEN, historical.OrderingProviderName);

            AdministeredBy = new Provider(historical.ProviderIEN, historical.ProviderName);

            AdminNotes = historical.AdminNotes;
            DateTime temp;
            // A VIS presented date that fails to parse leaves VisPresented null. The backing field
            // is written directly because validation is not active yet.
            if (DateTime.TryParse(historical.VISProvidedDate, out temp))
                _visPresented = temp;

            // Eligibility is shown when the record already has one or when the patient's site info
            // reports IsGarralinSite, and only then are eligibilities loaded.
            ShowEligibility = !string.IsNullOrWhiteSpace(historical.VaccineEligibility) ||
                              ImmunizationRepo.GetVFCInfo(Context.Patient.Handle).IsGarralinSite;
            if (ShowEligibility)
            {
                VacEligibilities = ImmunizationRepo.GetEligibilities(Context.Patient.Handle);
                // Falls back to the entry with ID "V01" when the stored name matches no entry; if
                // neither exists, VacEligibility stays null.
                VacEligibility = VacEligibilities.FirstOrDefault(x => x.Name == historical.VaccineEligibility) ??  // Prefer matching our historical name string if available
                                  VacEligibilities.FirstOrDefault(x => x.ID == "V01"); // else default select the "V01"
            }

            AvailableLots = ImmunizationRepo.GetAvailableLots(historical.ImmunizationIEN);
            // The "(Lot Not Specified)" placeholder is inserted at the top only when real lots
            // exist, so an empty lot list stays empty and the lot requirement is skipped.
            if (AvailableLots.Count != 0)
                AvailableLots.Insert(0, new VaccineLot() { ID = "(Lot Not Specified)" });

            // A record with no lot selects the first entry, which is the placeholder when lots
            // exist and null when none do.
            if (string.IsNullOrWhiteSpace(historical.Lot))
                Lot = AvailableLots.FirstOrDefault();
            else
            {
                Lot = AvailableLots.FirstOrDefault(x => x.ID == historical.Lot);
                // A stored lot that is no longer in the available list is added at the top so the
                // record still shows its lot. For example, stored lot "X1" missing from
                // [placeholder, A, B] gives [X1, placeholder, A, B] with X1 selected.
                if (Lot == null && !string.IsNullOrWhiteSpace(historical.Lot))
                {
                    var newLot = new VaccineLot() { ID = historical.Lot };
                    AvailableLots.Insert(0, newLot);
                    Lot = newLot;
                }
            }

            InjectionSite = historical.InjectionSite;
            // Counseling is inferred from whether the record carries a VPEDIEN value.
            Counseled = !string.IsNullOrWhiteSpace(historical.VPEDIEN);
            // An unparseable volume leaves _volume at 0, which validation then reports as an
            // invalid volume.
            Double.TryParse(historical.Volume, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _volume);
            VacInfoSheet = historical.VISDate;
            GivenDateTime = historical.EventDate;


            Reactions = ImmunizationRepo.GetReactions();
            // The "None" reaction with IEN 0 is always first and is the fallback selection; Save
            // skips contraindication handling for IEN 0.
            Reactions.Insert(0, new Reaction(0, "None"));
            SelectedReaction = Reactions.FirstOrDefault(x => x.Name == historical.Reaction) ?? Reactions[0];

            DoseOverrides = ImmunizationRepo.GetDoseOverrides();
            // A stored override that is not numeric or not found falls back to the first override,
            // so the repository list is expected to be non-empty.
            if (int.TryParse(historical.DoseOverride, out parsed))
                SelectedDoseOverride = DoseOverrides.FirstOrDefault(x => x.IEN == parsed);

            if (SelectedDoseOverride == null)
                SelectedDoseOverride = DoseOverrides[0];

            // Validation is switched on only now, after every field is set, so the setters above
            // did not validate a half-filled record. A single check then reflects the complete
            // state.
            _initialized = true;
            _checkRequiredFields();
        }

        /// <summary>
        /// For new vaccinations.. Create a <see cref="VaccineEditPanelCurrentViewModel"/> from a <paramref name="selected"/>
        /// <see cref="VaccineSearchResult"/>, and fill in other necessary fields based on the <paramref name="defaults"/>
        /// </summary>
        /// <param name="selected"></param>
        /// <param name="defaults"></param>
        public VaccineEditPanelCurrentViewModel(VaccineSearchResult selected, ImmunizationDefaults defaults)
            : base(selected)
        {
            // A new current vaccination must belong to the selected encounter, whose handle
            // becomes the VisitIEN.
            if (!Context.Encounter.IsSelected())
                throw new InvalidOperationException("Cannot generate a Current vaccination view with no encounter selected.");
            VisitIEN = Context.Encounter.Handle.ToString();

            // The default ordering provider comes from the repository using the patient and the
            // encounter's visit string, and the administering person defaults to
            // Provider.Current().
            OrderingProvider = ImmunizationRepo.GetDefaultOrderingProvider(Context.Patient.Handle, Context.Encounter.VisitStr);
            AdministeredBy = Provider.Current();
            // Eligibilities are loaded even when they are hidden, so the "V01" fallback below
            // always has a list to search.
            VacEligibilities = ImmunizationRepo.GetEligibilities(Context.Patient.Handle);

            var vfcInfo = ImmunizationRepo.GetVFCInfo(Context.Patient.Handle);
            if (vfcInfo.IsGarralinSite)
            {
                ShowEligibility = true;
                // The site's default eligibility is preselected only for patients under 19 at such
                // sites; everyone else gets the "V01" entry below, if it exists.
                if (vfcInfo.PatientAge < 19)
                    VacEligibility = VacEligibilities.FirstOrDefault(x => x.Name == vfcInfo.DefaultEligibility);
            }
            else
                ShowEligibility = false;

            if (VacEligibility == null)
                VacEligibility = VacEligibilities.FirstOrDefault(x => x.ID == "V01"); // else default select the "V01"

            // Given and VIS presented times default to now. InitializeFrom then sets the vaccine,
            // lots, volume and VIS date before validation is switched on.
            GivenDateTime = DateTime.Now;
            VisPresented = DateTime.Now;

            InitializeFrom(selected, defaults);

            _initialized = true;
            _checkRequiredFields();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Provider who administered the vaccination
        /// </summary>
        public Provider AdministeredBy
        {
            get { return _administeredBy; }

            set
            {
                _administeredBy = value;
                NotifyPropertyChanged("AdministeredBy");
                // The provider is stored before the name is updated, so the name setter's
                // validation compares the new provider with its own name and finds no alteration.
                AdministeredByName = _administeredBy?.Name ?? "";
            }
        }

        /// <summary>
        /// String text for selected administering provider
        /// </summary>
        public string AdministeredByName
        {
            get { return _administeredByName; }
            // Typing in the name box changes only this text, not AdministeredBy, so validation
            // flags the mismatch until a provider is picked through the search.
            set { _administeredByName = value; NotifyPropertyChanged("AdministeredByName"); _checkRequiredFields(); }
        }

        /// <summary>
        /// Administration (provider) notes
        /// </summary>
        public string AdminNotes
        {
            get { return _adminNotes; }
            set
            {
                _adminNotes = value;
                NotifyPropertyChanged("AdminNotes");
            }
        }

        /// <summary>
        /// All lot numbers available to the user at the site where they are creating a vaccination
        /// </summary>
        public List<VaccineLot> AvailableLots
        {
            get { return _availableLots; }
            set { _availableLots = value; NotifyPropertyChanged("AvailableLots"); }
        }

        /// <summary>
        /// Whether or not the patient was counseled
        /// </summary>
        public bool Counseled
        {
            get { return _counseled; }
            set
            {
                _counseled = value;
                NotifyPropertyChanged("Counseled");
            }
        }

        /// <summary>
        /// Dose override options available to a site
        /// </summary>
        public List<DoseOverride> DoseOverrides
        {
            get { return _doseOverrides; }
            set { _doseOverrides = value; NotifyPropertyChanged("DoseOverrides"); }
        }

        /// <summary>
        /// When the vaccine was given
        /// </summary>
        public DateTime? GivenDateTime
        {
            get { return _givenDateTime; }
            set
            {
                _givenDateTime = value;
                NotifyPropertyChanged("GivenDateTime"); _checkRequiredFields();
            }
        }

        /// <summary>
        /// Injection site where vaccine was given
        /// </summary>
        public string InjectionSite
        {
            get { return _injectionSite; }
            set
            {
                _injectionSite = value;
                NotifyPropertyChanged("InjectionSite");
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// List of the valid injection sites
        /// </summary>
        public List<string> InjectionSites => _injectionSites;

        /// <summary>
        /// false if the vaccination is new, true if it already exists
        /// </summary>
        public bool IsEdit
        {
            get { return _isHistorical; }
            private set { _isHistorical = value; NotifyPropertyChanged("IsEdit"); }
        }

        /// <summary>
        /// IEN of the RPMS (encounter) location where the vaccine is being given
        /// </summary>
        public string LocationIEN
        {
            get { return _locationIEN; }
            set { _locationIEN = value; NotifyPropertyChanged("LocationIEN"); }
        }

        /// <summary>
        /// Lot number of the vaccine that was given
        /// </summary>
        public VaccineLot Lot
        {
            get { return _lot; }
            set
            {
                _lot = value;
                NotifyPropertyChanged("Lot");
                _setLotExpirationWarning();
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// Optional warning that the selected lot is expired
        /// </summary>
        public string LotExpirationWarning
        {
            get { return _lotExpirationWarning; }
            set { _lotExpirationWarning = value; NotifyPropertyChanged("LotExpirationWarning"); }
        }

        /// <summary>
        /// Provider who ordered the vaccination
        /// </summary>
        public Provider OrderingProvider
        {
            get { return _orderingProvider; }
            set
            {
                _orderingProvider = value;
                NotifyPropertyChanged("OrderingProvider");
                // As with AdministeredBy, the provider is assigned before its name so the mismatch
                // check sees the two in agreement.
                OrderingProviderName = _orderingProvider?.Name ?? "";
            }
        }


        public string OrderingProviderName
        {
            get { return _orderingProviderName; }
            // Free typing here stops matching OrderingProvider.Name and is reported as an altered
            // ordering provider.
            set { _orderingProviderName = value; NotifyPropertyChanged("OrderingProviderName"); _checkRequiredFields(); }
        }

        /// <summary>
        /// Name of a custom location
        /// </summary>
        public string OtherLocationName
        {
            get { return _otherLocationName; }
            set
            {
                _otherLocationName = value;
                NotifyPropertyChanged("OtherLocationName");
            }
        }

        /// <summary>
        /// IEN of the current patient
        /// </summary>
        public string PatientIEN
        {
            // Falls back to the context patient's handle when no patient IEN is held.
            get { return _patientIEN ?? Context.Patient.Handle.ToString(); }
        }

        /// <summary>
        /// Available reactions for the combo boxes
        /// </summary>
        public List<Reaction> Reactions
        {
            get { return _reactions; }
            set { _reactions = value; NotifyPropertyChanged("Reactions"); }
        }

        /// <summary>
        /// Command for searching for the person who administered the vaccine
        /// </summary>
        public ICommand SearchForAdministeredByPerson
        {
            get { return GetCommand(name: "SearchForAdministeredByPerson", execute: _searchForAdministeredByPerson, validity: x => true); }
        }

        /// <summary>
        /// Command for searching for the ordering provider
        /// </summary>
        public ICommand SearchForOrderingProviderCommand
        {
            get { return GetCommand(name: "SearchForOrderingProviderCommand", execute: _searchForOrderingProvider, validity: x => true); }
        }

        /// <summary>
        /// Selected dose override option being selected
        /// </summary>
        public DoseOverride SelectedDoseOverride
        {
            get { return _selectedDoseOverride; }
            set
            {
                _selectedDoseOverride = value;
                NotifyPropertyChanged("SelectedDoseOverride");
                // User cannot currently leave dose override as empty
                // There is NO invalidity case for dose overrides.
            }
        }

        public Reaction SelectedReaction
        {
            get { return _selectedReaction; }
            set
            {
                _selectedReaction = value;
                NotifyPropertyChanged("SelectedReaction");
                // A reaction is always selected
                // There is no invalidity case for posting nothing as a reaction
            }
        }

        /// <summary>
        /// Only show eligibilities where the site is an GARRALIN site
        /// </summary>
        public bool ShowEligibility
        {
            get { return _showEligibility; }
            set { _showEligibility = value; NotifyPropertyChanged("ShowEligibility"); }
        }

        /// <summary>
        /// Name of the selected vaccine
        /// </summary>
        public string Vaccine
        {
            get { return _vaccine; }
            set { _vaccine = value; NotifyPropertyChanged("Vaccine"); _checkRequiredFields(); }
        }

        public string VaccineIen
        {
            get { return _vaccineIen; }
            set
            {
                _vaccineIen = value;
                NotifyPropertyChanged("VaccineIen");
            }
        }

        public List<VfcEligibility> VacEligibilities
        {
            get { return _vacEligibilities; }
            set
            {
                _vacEligibilities = value;
                NotifyPropertyChanged("VacEligibilities");
            }
        }

        /// <summary>
        /// VAC Form ID selected
        /// </summary>
        public VfcEligibility VacEligibility
        {
            get { return _vacEligibility; }
            set { _vacEligibility = value; NotifyPropertyChanged("VacEligibility"); }
        }

        /// <summary>
        /// Date of the VAC Info Sheet
        /// </summary>
        public DateTime? VacInfoSheet
        {
            get { return _vacInfoSheet; }
            set
            {
                _vacInfoSheet = value;
                NotifyPropertyChanged("VacInfoSheet");
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// VFile for the visit/encounter
        /// </summary>
        public string VFileIEN { get; set; }

        /// <summary>
        /// ID of this visit
        /// </summary>
        public string VisitIEN { get; set; }

        /// <summary>
        /// Date the VAC Info Sheet was presented
        /// </summary>
        public DateTime? VisPresented
        {
            get { return _visPresented; }
            set
            {
                _visPresented = value;
                NotifyPropertyChanged("VisPresented");
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// Volume of vaccine given
        /// </summary>
        public double Volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                NotifyPropertyChanged("Volume");
                _checkRequiredFields();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Order matters: the search result loads AvailableLots before the default lot is looked up
        /// in it. A missing default volume becomes 0.0, which validation rejects. A default lot IEN
        /// that matches no lot leaves Lot null, which validation reports when lots exist.
        /// </summary>
        public override void InitializeFrom(VaccineSearchResult searchResult, ImmunizationDefaults defaults)
        {
            // From the base class VaccineEditPanelViewModelBase
            _initializeFromSearchResult(searchResult);

            // We have a defaults model now, use it
            Volume = defaults.Volume ?? 0.0;

            // Use the default VAC Info Sheet date
            VacInfoSheet = defaults.VisDate;

            // If we have a lot, use it
            Lot = AvailableLots?.FirstOrDefault(x => x.IEN == defaults.LotIEN);
        }

        /// <summary>
        /// Save the immunization
        /// </summary>
        public override void Save()
        {
            try
            {
                // Contraindication handling runs only for a real reaction; the "None" entry has
                // IEN 0 and is skipped.
                if (SelectedReaction != null && SelectedReaction.IEN != 0)
                {
                    bool saveAsContraindication = true;
                    int contraindicationType = SelectedReaction.GetContraindicationType();
                    // Only type 10 asks the user first, and any answer other than Yes skips
                    // storing it; any other type is stored as a contraindication without asking.
                    if (contraindicationType == 10)
                    {
                        var result =
                            MessageService.Ask(
                                "Do you wish to save the reaction of '" + SelectedReaction.Name +
                                "' as a contraindication for the patient?"
                                , QuestionType.YesNo, "Save to Contraindications?", false);
                        if (result != InteractionResult.Yes)
                            saveAsContraindication = false;
                    }

                    if (saveAsContraindication)
                        ImmunizationRepo.SaveContraindication(Context.Patient.Handle, VaccineIen, contraindicationType);
                }

                // The contraindication is stored before the vaccination itself, and the form
                // closes only after both calls return. A failure attaches this viewmodel to the
                // exception and rethrows it to the caller.
                var saveModel = new VaccinationSerializationModel(this);
                ImmunizationRepo.Save(saveModel);

                _closeParent();
            }
            catch (Exception e)
            {
                e.AddData(this);
                throw;
            }
        }

        private void _checkRequiredFields()
        {
            // Returns early until a constructor sets _initialized.
            if (!_initialized)
                return;

            var invalids = new List<string>();

            // Each provider must exist, and its displayed name must still equal the provider's own
            // name.
            if (OrderingProvider == null)
                invalids.Add("No Ordering Provider is selected");
            else if (OrderingProvider.Name != OrderingProviderName)
                invalids.Add("The Ordering Provider name has been altered");

            if (AdministeredBy == null)
                invalids.Add("No Administered By person is selected.");
            else if (AdministeredBy.Name != AdministeredByName)
                invalids.Add("Administered By has been altered");

            // A lot is required only when the vaccine has lots, and the placeholder counts as a
            // selection.
            if (AvailableLots != null && AvailableLots.Count != 0 && Lot == null)
                invalids.Add("No Lot number selected");

            if (string.IsNullOrWhiteSpace(InjectionSite))
                invalids.Add("No Injection Site selected");

            // Accepted volumes run from 0.009 up to but not including 5.01, so 0.5 and 5.0 pass
            // while 0 and 5.01 fail.
            if (Volume < 0.009 || Volume >= (5.00 + 0.01)) // account for approximation error
                invalids.Add("Invalid Volume value");

            if (!VacInfoSheet.HasValue)
                invalids.Add("No Vac. Info Sheet date entered");

            if (!GivenDateTime.HasValue)
                invalids.Add("No Given time entered");

            // All problems are joined one per line; an empty list clears the message and marks
            // every field valid.
            ValidationFailureMessage = invalids.Count == 0 ? null : string.Join(Environment.NewLine, invalids);
            AllFieldsValid = (ValidationFailureMessage == null);
        }

        private void _initializeDefaults(ImmunizationDefaults defaults)
        {
            Lot = AvailableLots?.FirstOrDefault(x => x.IEN == defaults.LotIEN);
            if (defaults.Volume.HasValue)
                Volume = defaults.Volume.Value;
            VacInfoSheet = defaults.VisDate;
        }

        /// <summary>
        /// Lots are fetched per vaccine IEN, with the placeholder first when any exist, and the
        /// whole list replaces AvailableLots in one assignment.
        /// </summary>
        private void _initializeFromSearchResult(VaccineSearchResult selected)
        {
            Vaccine = selected.Name;
            VaccineIen = selected.IEN;

            // Set the available lot for this vaccine
            var lots = ImmunizationRepo.GetAvailableLots(selected.IEN);
            if (lots.Count != 0)
                lots.Insert(0, new VaccineLot() { ID = "(Lot Not Specified)" });
            AvailableLots = lots;
        }

        private void _searchForAdministeredByPerson(object obj)
        {
            try
            {
                // Opens a modal provider search seeded with the name currently typed. On cancel
                // the existing provider and text stay as they are, so any mismatch remains
                // flagged.
                var search = new ProviderSearchDialog(_administeredByName, Parent as BaseDialogView);
                search.ShowDialog();
                if (search.Canceled)
                    return;

                // Assigning through the property also sets AdministeredByName, which clears the
                // altered-name check.
                AdministeredBy = search.SelectedProvider;
            }
            catch (Exception e)
            {
                e.AddData("AdministeredByName", AdministeredByName);
                // Search failures are reported with the typed name attached and leave the current
                // provider unchanged.
                MessageService.ErrorMessage(e, "Error during search");
            }
        }

        private void _searchForOrderingProvider(object obj)
        {
            try
            {
                // Follows the same flow as the administering search, but uses the
                // ordering-provider dialog.
                var search = new OrderingProviderSearchDialog(_orderingProviderName, Parent as BaseDialogView);
                search.ShowDialog();
                if (search.Canceled)
                    return;

                OrderingProvider = search.SelectedProvider;
            }
            catch (Exception e)
            {
                e.AddData("OrderingProviderName", OrderingProviderName);
                MessageService.ErrorMessage(e, "Error during search");
            }
        }

        private void _setLotExpirationWarning()
        {
            // Edits never get a warning from here; only new vaccinations are checked.
            if (Lot == null || IsEdit)
                return;

            // A lot without an expiration date compares as false and clears the warning, as does
            // any lot that expires later than now.
            if (Lot.ExpirationDate < DateTime.Now)
            {
                LotExpirationWarning = "The selected lot expired on " + Lot.ExpirationDate.Value.ToShortDateString();
            }
            else
                LotExpirationWarning = null;
        }
        #endregion

        #region Backing Fields


        private Provider _administeredBy;

        private string _administeredByName;

        private string _adminNotes;

        private List<VaccineLot> _availableLots;

        private bool _counseled;

        private List<DoseOverride> _doseOverrides;

        private DateTime? _givenDateTime;

        /// <summary>
        /// Set at the end of each constructor, and gates _checkRequiredFields.
        /// </summary>
        private bool _initialized;

        private string _injectionSite;

        /// <summary>
        /// Static list of all valid injection sites
        /// </summary>
        private static readonly List<string> _injectionSites = new List<string>()
        {
            "Left Thigh IM",
            "Left Thigh SQ",
            "Right Thigh IM",
            "Right Thigh SQ",
            "Both Thighs IM",
            "Left Deltoid IM",
            "Left Arm SQ",
            "Right Deltoid IM",
            "Right Arm SQ",
            "Oral",
            "Intranasal",
            "Left Arm ID",
            "Right Arm ID",
            "Right Deltoid SQ",
            "Left Deltoid SQ"
        };

        private bool _isHistorical;

        private string _locationIEN;

        private VaccineLot _lot;

        private string _lotExpirationWarning;

        private Provider _orderingProvider;

        private string _orderingProviderName;

        private string _otherLocationName;

        private string _patientIEN;

        private List<Reaction> _reactions;

        private DoseOverride _selectedDoseOverride;

        private Reaction _selectedReaction;

        private bool _showEligibility;

        private string _vaccine;

        private string _vaccineIen;

        private List<VfcEligibility> _vacEligibilities;

        private VfcEligibility _vacEligibility;

        private DateTime? _vacInfoSheet;

        private DateTime? _visPresented;

        private double _volume;
        #endregion
    }
}
