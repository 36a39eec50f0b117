/*
 * The immunization repository's calls, as ImmunizationRepo forwards them to its backend.
 */
using System;
using System.Collections.Generic;
using NorroTec.Model;
using NorroTec.ViewModel;

namespace NorroTec.Repository
{
    /// <summary>
    /// Patient-wide calls take the patient's DFN as an int. Calls on one record take its IEN as a
    /// string.
    /// </summary>
    public interface IImmunizationRepo
    {
        void AddContraindication(int PatientDFN, string VaccineIEN, string ReasonIEN, string VisitDate);
        /// <summary>
        /// Takes the int handle that RequestForecastAsync returns.
        /// </summary>
        void CancelForecastRequest(int handle);
        /// <summary>
        /// Takes the int handle that RequestStateRefreshAsync returns.
        /// </summary>
        void CancelStateRefreshRequest(int handle);
        SecurityKeyCheck CheckSecurity(IEnumerable<string> keys, IEnumerable<string> parameters);
        void DeleteContraindication(string VaccineIEN);
        void DeleteRefusal(string RefIEN);
        void DeleteVaccine(string VImmIEN);
        List<VaccineLot> GetAvailableLots(string vaccineIEN);
        CaseViewModel GetCaseRecord(int dfn);
        List<Contraindication> GetContraindications(int dfn);
        List<Reaction> GetContraindicationsList();
        Provider GetDefaultOrderingProvider(int dfn, string encounterString);
        List<DoseOverride> GetDoseOverrides();
        string GetDueLetter(int dfn);
        List<VfcEligibility> GetEligibilities(int dfn);
        DefaultsLookupResults GetImmunizationDefaults(int dfn, string vaccineIEN, string vaccineName);
        /// <summary>
        /// The registry argument is passed through to the history call; the reply is parsed into
        /// rows, registry statuses and registry errors.
        /// </summary>
        ImmunizationHistoryReport GetImmunizationHistory(int dfn, string registry);
        string GetLabelForKnownSites();
        string GetPatientProfile(int dfn);
        string GetPatientRecord(int dfn);
        Provider GetPrimaryProvider(string VImmIEN);
        List<Reaction> GetReactions();
        List<RefusalReason> GetRefusalReasons();
        List<StateRegistry> GetRegistries();
        string GetStateImmunizationProfile(int dfn, string state);
        VFCInfo GetVFCInfo(int dfn);
        string GetVisitDetail(string visitIEN);
        /// <summary>
        /// Returns at once with a handle for CancelForecastRequest. Later, either the success
        /// handler gets the raw reply lines or the error handler gets two ints and a message.
        /// </summary>
        int RequestForecastAsync(int dfn, Action<IList<string>> successHandler, Action<int, int, string> errorHandler);
        /// <summary>
        /// The blocking form of the forecast; it gives a parsed ForecastResult, not raw lines.
        /// </summary>
        ForecastResult RequestForecastSync(int dfn);
        /// <summary>
        /// Unlike the other patient calls, this takes the DFN as a string. Its success handler gets
        /// a single string, not lines.
        /// </summary>
        int RequestStateRefreshAsync(string dfn, Action<string> _successHandler, Action<int, int, string> _errorHandler);
        /// <summary>
        /// Saving a vaccination returns a string; the refusal overload below returns nothing.
        /// </summary>
        string Save(VaccinationSerializationModel vaccination);
        void Save(RefusalSerializationModel refusal);
        void SaveCaseRecord(CaseViewModel record);
        void SaveContraindication(int dfn, string immunizationIEN, int contraindicationType);
        List<Provider> SearchCaseManagers(string searchTerm);
        List<Location> SearchLocations(string searchTerm);
        List<Provider> SearchOrderingProviders(string searchTerm);
        List<Provider> SearchProviders(string searchTerm);
        /// <summary>
        /// The scope chooses which vaccines the lookup offers, as VaccineSearchScope lists them.
        /// </summary>
        List<VaccineSearchResult> SearchVaccines(VaccineSearchScope scope, string searchText);
    }
}
