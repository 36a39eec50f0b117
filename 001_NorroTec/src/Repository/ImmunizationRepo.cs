/*
 * Forwards every immunization data call to one swappable IImmunizationRepo held in a static field,
 * wrapping each call in a performance tracker that carries the call's arguments as comment text.
 * The Instance property builds an ImmunizationRepoRpms on first read, and replacing it disposes
 * the old object first, so all callers share whatever was set last. Each method makes exactly one
 * forwarded call inside a using block and returns the inner result unchanged; nothing is cached,
 * validated or converted here. Calls that take no arguments are tracked without a comment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENSAVIO.Common.Debugging;
using RENSAVIO.Common.Extensions;
using NorroTec.Model;
using RENSAVIO.Common.Performance;
using RENSAVIO.Common.Service.Logging;
using NorroTec.ViewModel;

namespace NorroTec.Repository
{
    public static class ImmunizationRepo 
    {
        /// <summary>
        /// Backing store for Instance; it is null until the first read, and null again after
        /// Instance is set to null, in which case the next read builds a fresh default.
        /// </summary>
        private static IImmunizationRepo _instance;
        /// <summary>
        /// Shared formatter used only to turn the save models into tracker comment text.
        /// </summary>
        private static ObjectDataFormatter _formatter = new ObjectDataFormatter();

        /// <summary>
        /// Every static method below reads this property at call time, so a swap affects all calls
        /// made after it.
        /// </summary>
        public static IImmunizationRepo Instance
        {
            get
            {
                // Lazy creation: the default is built on the first read and then reused until the
                // property is set.
                if (_instance == null)
                {
                    LogService.Debug("Initializing default immunization repo of type " + typeof(ImmunizationRepoRpms).FullName);
                    _instance = new ImmunizationRepoRpms();
                }
                return _instance;
            }
            // The outgoing instance is disposed through TryDispose before the new one is stored,
            // so a reference read earlier must not be used after a swap. Assigning null is
            // allowed, and the getter then falls back to a new default.
            set
            {
                LogService.Debug($"Replacing immunization repo of type '{_instance?.GetType().FullName ?? "[NULL]"}' with instance of type '{value?.GetType().FullName ?? "[NULL]"}' at request of '{Caller.MyCaller()}'");
                if (_instance is IDisposable d) d.TryDispose();
                _instance = value;
            }
        }

        public static void AddContraindication(int PatientDFN, string VaccineIEN, string ReasonIEN, string VisitDate)
        { 
            // Because the tracker is reached through ?., the comment string and all its argument
            // formatting are built only when Track returns a non-null tracker. A null tracker is
            // accepted by using, and the call is forwarded either way; the tracked span ends when
            // the inner call returns or throws.
            using (PerformanceTrack.Track()?.Comment($"DFN: '{PatientDFN}', VaccineIEN: '{VaccineIEN}', ReasonIEN: '{ReasonIEN}', VisitDate: '{VisitDate}'"))
            { 
                Instance.AddContraindication(PatientDFN, VaccineIEN,ReasonIEN, VisitDate); 
            }
        }

        /// <summary>
        /// Takes an int handle of the kind RequestForecastAsync returns and passes it through
        /// unchecked.
        /// </summary>
        public static void CancelForecastRequest(int handle)
        { 
            using (PerformanceTrack.Track()?.Comment($"Handle: '{handle}'"))
            { 
                Instance.CancelForecastRequest(handle); 
            }
        }

        /// <summary>
        /// Same pattern as CancelForecastRequest, for handles of the kind RequestStateRefreshAsync
        /// returns.
        /// </summary>
        public static void CancelStateRefreshRequest(int handle)
        { 
            using (PerformanceTrack.Track()?.Comment($"Handle: '{handle}'"))
            { 
                Instance.CancelStateRefreshRequest(handle); 
            }
        }

        public static SecurityKeyCheck CheckSecurity(IEnumerable<string> keys, IEnumerable<string> parameters)
        { 
            // string.Join throws on a null keys or parameters sequence, but only while tracking is
            // active, since the argument is skipped when Track returns null. Both sequences are
            // enumerated here and again by the inner CheckSecurity, so they should be collections
            // that can be enumerated more than once.
            using (PerformanceTrack.Track()?.Comment("Keys: '" + string.Join(",", keys) + "', Parameters: '" + string.Join(",", parameters)+ "'"))
            { 
                return Instance.CheckSecurity(keys, parameters); 
            }
        }

        public static void DeleteContraindication(string VaccineIEN)
        { 
            // String concatenation turns a null IEN into an empty string in the comment, so a null
            // value is logged as '' and still forwarded.
            using (PerformanceTrack.Track()?.Comment("VaccineIEN: '" + VaccineIEN + "'"))
            { 
                Instance.DeleteContraindication(VaccineIEN); 
            }
        }

        public static void DeleteRefusal(string RefIEN)
        { 
            using (PerformanceTrack.Track()?.Comment("RefIEN: '" + RefIEN + "'"))
            { 
                Instance.DeleteRefusal(RefIEN); 
            }
        }

        public static void DeleteVaccine(string VImmIEN)
        {
            using (PerformanceTrack.Track()?.Comment("VIMMIEN: '" + VImmIEN + "'"))
            {
                Instance.DeleteVaccine(VImmIEN);
            }
        }

        public static List<VaccineLot> GetAvailableLots(string vaccineIEN)
        { 
            using (PerformanceTrack.Track()?.Comment("Vaccine IEN: '" + vaccineIEN + "'"))
            { 
                return Instance.GetAvailableLots(vaccineIEN); 
            }
        }

        public static CaseViewModel GetCaseRecord(int dfn)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}'"))
            { 
                return Instance.GetCaseRecord(dfn); 
            }
        }

        public static List<Contraindication> GetContraindications(int dfn)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}'"))
            { 
                return Instance.GetContraindications(dfn); 
            }
        }

        /// <summary>
        /// No arguments, so Track() is used without a comment; the same holds for the other
        /// parameterless lookups below.
        /// </summary>
        public static List<Reaction> GetContraindicationsList()
        {
            using (PerformanceTrack.Track())
            {
                return Instance.GetContraindicationsList();
            }
        }

        public static Provider GetDefaultOrderingProvider(int dfn, string encounterString)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}', Encounter String: '{encounterString}'"))
            { 
                return Instance.GetDefaultOrderingProvider(dfn, encounterString); 
            }
        }

        public static List<DoseOverride> GetDoseOverrides()
        {
            using (PerformanceTrack.Track())
            {
                return Instance.GetDoseOverrides();
            }
        }

        public static string GetDueLetter(int dfn)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}'"))
            { 
                return Instance.GetDueLetter(dfn); 
            }
        }

        public static List<VfcEligibility> GetEligibilities(int dfn)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}'"))
            { 
                return Instance.GetEligibilities(dfn); 
            }
        }

        public static DefaultsLookupResults GetImmunizationDefaults(int dfn, string vaccineIEN, string vaccineName)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}', Vaccine IEN: '{vaccineIEN}', Vaccine Name: '{vaccineName}'"))
            { 
                return Instance.GetImmunizationDefaults(dfn, vaccineIEN, vaccineName); 
            }
        }

        /// <summary>
        /// Registry text is forwarded as given; no default is chosen here when it is null or empty.
        /// </summary>
        public static ImmunizationHistoryReport GetImmunizationHistory(int dfn, string registry)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}', Registry: '{registry}'"))
            { 
                return Instance.GetImmunizationHistory(dfn, registry); 
            }
        }

        public static string GetLabelForKnownSites()
        {
            using (PerformanceTrack.Track())
            {
                return Instance.GetLabelForKnownSites();
            }
        }

        public static string GetPatientProfile(int dfn)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}'"))
            { 
                return Instance.GetPatientProfile(dfn); 
            }
        }

        public static string GetPatientRecord(int dfn)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}'"))
            { 
                return Instance.GetPatientRecord(dfn); 
            }
        }

        public static Provider GetPrimaryProvider(string VImmIEN)
        { 
            using (PerformanceTrack.Track()?.Comment("VIMMIEN: '" + VImmIEN + "'"))
            { 
                return Instance.GetPrimaryProvider(VImmIEN); 
            }
        }

        public static List<Reaction> GetReactions()
        {
            using (PerformanceTrack.Track())
            {
                return Instance.GetReactions();
            }
        }

        public static List<RefusalReason> GetRefusalReasons()
        {
            using (PerformanceTrack.Track())
            {
                return Instance.GetRefusalReasons();
            }
        }

        public static List<StateRegistry> GetRegistries()
        {
            using (PerformanceTrack.Track())
            {
                return Instance.GetRegistries();
            }
        }

        public static string GetStateImmunizationProfile(int dfn, string state)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}', State: {state}"))
            { 
                return Instance.GetStateImmunizationProfile(dfn, state); 
            }
        }

        public static VFCInfo GetVFCInfo(int dfn)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}'"))
            { 
                return Instance.GetVFCInfo(dfn); 
            }
        }

        public static string GetVisitDetail(string visitIEN)
        { 
            using (PerformanceTrack.Track()?.Comment("Visit IEN: '" + visitIEN + "'"))
            { 
                return Instance.GetVisitDetail(visitIEN); 
            }
        }

        /// <summary>
        /// The tracker covers only the call that starts the request and returns its int handle. The
        /// success and error handlers are handed over as they are, and any later invocation of them
        /// is not timed here. Caller.MyCaller() is added so the comment records who asked for the
        /// forecast.
        /// </summary>
        public static int RequestForecastAsync(int dfn, Action<IList<string>> successHandler, Action<int, int, string> errorHandler)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}', Caller: '{Caller.MyCaller()}'"))
            { 
                return Instance.RequestForecastAsync(dfn, successHandler, errorHandler); 
            }
        }

        /// <summary>
        /// Synchronous counterpart: here the tracked span lasts until the ForecastResult itself
        /// comes back.
        /// </summary>
        public static ForecastResult RequestForecastSync(int dfn)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}'"))
            { 
                return Instance.RequestForecastSync(dfn); 
            }
        }

        /// <summary>
        /// Unlike the other patient calls, the DFN arrives here as a string and is forwarded
        /// without conversion.
        /// </summary>
        public static int RequestStateRefreshAsync(string dfn, Action<string> _successHandler, Action<int, int, string> _errorHandler)
        { 
            using (PerformanceTrack.Track()?.Comment("DFN: '" + dfn + "'"))
            { 
                return Instance.RequestStateRefreshAsync(dfn, _successHandler, _errorHandler); 
            }
        }

        /// <summary>
        /// The whole vaccination model is rendered by _formatter into the comment, and only while
        /// tracking is active; the string the inner Save returns is passed back unchanged.
        /// </summary>
        public static string Save(VaccinationSerializationModel vaccination)
        { 
            using (PerformanceTrack.Track()?.Comment(_formatter.Stringify(vaccination)))
            { 
                return Instance.Save(vaccination); 
            }
        }

        /// <summary>
        /// Refusal overload; it returns nothing, so any failure reaches the caller only as an
        /// exception from the inner Save.
        /// </summary>
        public static void Save(RefusalSerializationModel refusal)
        { 
            using (PerformanceTrack.Track()?.Comment(_formatter.Stringify(refusal)))
            { 
                Instance.Save(refusal); 
            }
        }
        
        /// <summary>
        /// The case record is stringified with a "Case Record: " prefix so it can be told apart
        /// from the other save comments.
        /// </summary>
        public static void SaveCaseRecord(CaseViewModel record)
        {
            using (PerformanceTrack.Track()?.Comment("Case Record: " + _formatter.Stringify(record)))
            {
                Instance.SaveCaseRecord(record);
            }
        }

        public static void SaveContraindication(int dfn, string immunizationIEN, int contraindicationType)
        { 
            using (PerformanceTrack.Track()?.Comment($"DFN: '{dfn}', Immunization IEN: '{immunizationIEN}', Contraindication Type: '{contraindicationType}'"))
            { 
                Instance.SaveContraindication(dfn, immunizationIEN, contraindicationType); 
            }
        }

        /// <summary>
        /// Search terms go to the inner repo unmodified; null or empty terms are not filtered here.
        /// </summary>
        public static List<Provider> SearchCaseManagers(string searchTerm)
        { 
            using (PerformanceTrack.Track()?.Comment("Search Term: '" + searchTerm + "'"))
            { 
                return Instance.SearchCaseManagers(searchTerm); 
            }
        }

        public static List<Location> SearchLocations(string searchTerm)
        { 
            using (PerformanceTrack.Track()?.Comment("Search Term: '" + searchTerm + "'"))
            { 
                return Instance.SearchLocations(searchTerm); 
            }
        }

        public static List<Provider> SearchOrderingProviders(string searchTerm)
        { 
            using (PerformanceTrack.Track()?.Comment("Search Term: '" + searchTerm + "'"))
            { 
                return Instance.SearchOrderingProviders(searchTerm); 
            }
        }

        public static List<Provider> SearchProviders(string searchTerm)
        { 
            using (PerformanceTrack.Track()?.Comment("Search Term: '" + searchTerm + "'"))
            { 
                return Instance.SearchProviders(searchTerm); 
            }
        }

        /// <summary>
        /// The scope enum appears in the comment through its default string form, normally its
        /// member name.
        /// </summary>
        public static List<VaccineSearchResult> SearchVaccines(VaccineSearchScope scope, string searchText)
        { 
            using (PerformanceTrack.Track()?.Comment($"Scope: '{scope}', Search Text: '{searchText}'"))
            { 
                return Instance.SearchVaccines(scope, searchText); 
            }
        }
   }
}
