/*
 * Implements the immunization repository by sending remote procedure calls through RpcClient and
 * turning their caret-delimited replies into model objects. Most methods follow one path: build a
 * request whose pieces are joined by '^', make a synchronous call, pass the reply to _errorCheck,
 * then parse the lines with RpcResult.From into models. The forecast and state-refresh requests
 * run asynchronously and return a handle, which the matching cancel methods pass to AbortAsyncRpc.
 * The class has no instance fields, so its calls may come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RpcResultException = EAndMWPF.Model.RpcResultException;
using NorroTec.Extensions;
using NorroTec.Model;
using NorroTec.Util;
using NorroTec.ViewModel;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.VueCentric;

namespace NorroTec.Repository
{
    public class ImmunizationRepoRpms : IImmunizationRepo
    {
        /// <summary>
        /// Sends four caret pieces. SaveContraindication calls the same RPC with only three.
        /// </summary>
        public void AddContraindication(int PatientDFN, string VaccineIEN, string ReasonIEN, string VisitDate)
        {
            var responseString =
                RpcClient.CallString(
                    "BGOVIMM SETCONT", $"{PatientDFN}^{VaccineIEN}^{ReasonIEN}^{VisitDate}");

            _errorCheck("BGOVIMM SETCONT", responseString);
        }

        /// <summary>
        /// The handle is the value that RequestForecastAsync returned.
        /// </summary>
        public void CancelForecastRequest(int handle)
        {
            RpcClient.AbortAsyncRpc(handle);
        }

        /// <summary>
        /// The handle is the value that RequestStateRefreshAsync returned.
        /// </summary>
        public void CancelStateRefreshRequest(int handle)
        {
            RpcClient.AbortAsyncRpc(handle);
        }

        /// <summary>
        /// Each group is joined with '|' and the two groups are separated by '^'. For example, keys
        /// {"A","B"} and parameters {"X"} give "A|B^X". The request string is kept in the
        /// SecurityKeyCheck next to the reply. No _errorCheck runs here, so a reply that starts
        /// with '-' reaches SecurityKeyCheck unchanged.
        /// </summary>
        public SecurityKeyCheck CheckSecurity(IEnumerable<string> keys, IEnumerable<string> parameters)
        {
            var keyList = string.Join("|", keys);
            var paramList = string.Join("|", parameters);
            var requestString = $"{keyList}^{paramList}";

            var checkResult = RpcClient.CallString("BGOUTL CHKSEC", requestString);

            return new SecurityKeyCheck(requestString, checkResult);
        }

        public void DeleteContraindication(string VaccineIEN)
        {
            // A null IEN is sent as an empty string. DeleteRefusal and DeleteVaccine pass their
            // value exactly as given.
            var result = RpcClient.CallString("BGOVIMM DELCONT", VaccineIEN ?? "");
            _errorCheck("BGOVIMM DELCONT", result);
        }

        public void DeleteRefusal(string RefIEN)
        {
            var result = RpcClient.CallString("BGOREF DEL", RefIEN);
            _errorCheck("BGOREF DEL", result);
        }

        public void DeleteVaccine(string VImmIEN)
        {
            var result = RpcClient.CallString("BGOVIMM DEL", VImmIEN);
            _errorCheck("BGOVIMM DEL", result);
        }

        public List<VaccineLot> GetAvailableLots(string vaccineIEN)
        {
            var lots = RpcClient.CallList("BGOVIMM LOT", vaccineIEN);
            _errorCheck("BGOVIMM LOT", lots);

            var results = RpcResult.From(lots);
            return results.Select(x => new VaccineLot(x)).ToList();
        }

        /// <summary>
        /// The raw reply lines go straight to CaseViewModel without RpcResult parsing.
        /// </summary>
        public CaseViewModel GetCaseRecord(int dfn)
        {
            var results = RpcClient.CallList("BGOVIMM GETCASE", dfn);
            _errorCheck("BGOVIMM GETCASE", results);
            return new CaseViewModel(results);
        }

        public List<Contraindication> GetContraindications(int dfn)
        {
            // The "C" piece asks for contraindications. The forecast methods call the same RPC
            // with an "F" piece.
            var caseResults = RpcClient.CallList(
                "BGOVIMM GET", $"{dfn}^C");
            _errorCheck("BGOVIMM GET", caseResults);

            var results = RpcResult.From(caseResults);
            return results.Select(x => new Contraindication(x)).ToList();
        }

        public List<Reaction> GetContraindicationsList()
        {
            var result = RpcClient.CallList("BGOVIMM GETCONT");
            _errorCheck("BGOVIMM GETCONT", result);
            var results = RpcResult.From(result);
            return results.Select(x => new Reaction(x)).ToList();
        }

        public Provider GetDefaultOrderingProvider(int dfn, string encounterString)
        {
            // Without a patient or an encounter, the method returns null and makes no call.
            if (dfn == 0 || string.IsNullOrWhiteSpace(encounterString))
                return null;

            var result = RpcClient.CallList("BEHOENCX GETPRV", dfn, encounterString);
            _errorCheck("BEHOENCX GETPRV", result);

            if (result.Count == 0)
                return null;

            // Each line is split on '^'. Piece 3 equal to "1" marks the primary provider. Piece 1
            // is the value that is checked for the ORES key and compared with the current user's
            // handle.
            var results = result.Select(x => new RpcResult(x, '^')).ToList();

            var primaryProvider = results.FirstOrDefault(x => x.P(3) == "1");
            // If the primary provider holds ORES, it wins outright. If not, it is removed so the
            // loop below does not check it a second time.
            if (primaryProvider != null)
            {
                if (RpcClient.CallBool("BEHOUSCX HASKEYS", "ORES", primaryProvider.P(1)))
                    return new Provider(primaryProvider);

                results.Remove(primaryProvider);
            }

            // A non-numeric piece 1 becomes 0 and so never matches. Moving the current user to the
            // front means they are preferred over the other candidates.
            var currentUserResult =
                results.FirstOrDefault(x => x.P(1).ToIntDef(0) == Context.User.Handle);

            if (currentUserResult != null)
            {
                results.Remove(currentUserResult);
                results.Insert(0, currentUserResult);
            }

            // Each candidate costs one HASKEYS call, made in list order. The first one holding
            // ORES wins, and null is returned when none does. Example: primary P without the key,
            // then lines Q and U where U is the current user. The calls check P, then U, then Q.
            for (var i = 0; i < results.Count; i++)
            {
                if (RpcClient.CallBool("BEHOUSCX HASKEYS", "ORES", results[i].P(1)))
                    return new Provider(results[i]);
            }

            return null;
        }

        /// <summary>
        /// Builds a fixed list without any server call. The codes are 0 to 4 and 9.
        /// </summary>
        public List<DoseOverride> GetDoseOverrides()
        {
            return new List<DoseOverride>()
            {
                new DoseOverride(0, "No Override"),
                new DoseOverride(1, "Invalid - Bad Storage"),
                new DoseOverride(2, "Invalid - Defective"),
                new DoseOverride(3, "Invalid - Expired"),
                new DoseOverride(4, "Invalid - Admin Error"),
                new DoseOverride(9, "Forced Valid"),
            };
        }

        /// <summary>
        /// Piece "1" selects the due letter, and GetPatientRecord uses "2" on the same RPC. The
        /// lines are joined with '\n' and are not error-checked.
        /// </summary>
        public string GetDueLetter(int dfn)
        {
            var response = RpcClient.CallList("BGOVIMM PRINT", $"{dfn}^1");
            return string.Join("\n", response);
        }

        public List<VfcEligibility> GetEligibilities(int dfn)
        {
            // The dfn is not sent, so this lookup list is the same for every patient.
            var eligLookups = RpcClient.CallList("BGOVIMM2 GETELIG");
            _errorCheck("BGOVIMM2 GETELIG", eligLookups);

            var eligRecords = RpcResult.From(eligLookups)
                .Select(x => new VfcEligibility(x))
                .ToList();

            return eligRecords;
        }

        public DefaultsLookupResults GetImmunizationDefaults(int dfn, string vaccineIEN, string vaccineName)
        {
            // Only dfn and vaccineIEN go to the server. vaccineName is used only by
            // DefaultsLookupResults.
            var request = $"{dfn}^{vaccineIEN}";
            var result = RpcClient.CallList("BGOVIMM LOADIMM", request);
            _errorCheck("BGOVIMM LOADIMM", result);

            var results = RpcResult.From(result);
            return new DefaultsLookupResults(results, vaccineName);
        }

        public ImmunizationHistoryReport GetImmunizationHistory(int dfn, string registry)
        {
            // A null registry is sent as an empty string.
            var state = registry ?? "";
            var result = RpcClient.CallList("BGOVIMM4 GETALL", dfn, state);
            _errorCheck("BGOVIMM4 GETALL", result);
            // Must run before RpcResult.From so that every history record is on exactly one line
            // when it is parsed.
            _defragmentImmRecords(result);

            var results = RpcResult.From(result);
            return new ImmunizationHistoryReport(results);
        }

        /// <summary>
        /// A line whose first two characters match one of these codes starts a record. Any other
        /// line continues the record above it.
        /// </summary>
        private static readonly string[] _validHistoryRecordStartCodes = new string[] { "E^", "D^", "I^", "R^" };
        private void _defragmentImmRecords(List<string> immunizations)
        {
            var didDefragment = false;

            //Don't reference #0 (since we need to look backwards)
            for (int i = immunizations.Count - 1; i > 0; i--)
            {
                var imm = immunizations[i];
                // Lines shorter than two characters are compared whole, so they can never match
                // and are always treated as fragments.
                var startCode = imm.Length < 2 ? imm : imm.Substring(0, 2);

                if (_validHistoryRecordStartCodes.Contains(startCode))
                    continue;

                // This piece of text did
                // NOT start with a valid code, so it must be a fragment

                didDefragment = true;

                // Adds a space only when neither side of the break already has one, so words that
                // were split across lines do not run together.
                if (!imm.StartsWith(" ") && !immunizations[i - 1].EndsWith(" "))
                    imm = " " + imm;

                immunizations[i - 1] += imm;
                immunizations.RemoveAt(i);
            }

            // Logs once per call, however many lines were joined.
            if (didDefragment)
            {
                LogService.Info("One or more immunization records were fragmented by newline characters in the source data. These records have been consolidated", "IMM Fragmented");
                LogService.DebugObject(immunizations, "Consolidated IMM records");
            }
        }

        public string GetLabelForKnownSites()
        {
            // Ampersands are removed from the returned parameter value.
            return RpcClient.CallString("BGOUTL GETPARM", "Caption-Facility")
                .Replace("&", "");
        }

        public string GetPatientProfile(int dfn)
        {
            var response = RpcClient.CallList("BGOVIMM PROFILE", dfn);
            // Strips the ASCII record separator (U+001E) and unit separator (U+001F) control
            // characters from the joined text.
            return string.Join("\n", response)
                .Replace($"{'\u001E'}", "")
                .Replace($"{'\u001F'}", "");
        }

        public string GetPatientRecord(int dfn)
        {
            var response = RpcClient.CallList("BGOVIMM PRINT", $"{dfn}^2");
            return string.Join("\n", response);
        }

        public Provider GetPrimaryProvider(string VImmIEN)
        {
            // A blank IEN throws before any server call is made.
            if (string.IsNullOrWhiteSpace(VImmIEN))
                throw new ArgumentException(
                    $"Invalid {nameof(VImmIEN)} provided: '{VImmIEN}'");

            var responseString = RpcClient.CallString("BGOVIMM PRIPRV", VImmIEN);
            _errorCheck("BGOVIMM PRIPRV", responseString);

            // An empty reply means no primary provider is on file, and the method returns null.
            if (string.IsNullOrWhiteSpace(responseString))
                return null;

            var response = new RpcResult(responseString, '^');
            return new Provider(response);
        }

        public List<Reaction> GetReactions()
        {
            var searchCriteria = "9002084.8^^^^^^.03=1^^.01";

            // The reply is not error-checked. Every line becomes a Reaction.
            var response = RpcClient.CallList("BGOUTL DICLKUP", searchCriteria);
            var resultData = RpcResult.From(response);
            return resultData.Select(x => new Reaction(x)).ToList();
        }

        public List<RefusalReason> GetRefusalReasons()
        {
            var result = RpcClient.CallList("BGOREF GETREA", "Immunization");
            _errorCheck("BGOREF GETREA", result);
            var results = RpcResult.From(result);
            return RefusalReason.FromResults(results);
        }

        public List<StateRegistry> GetRegistries()
        {
            const string RegClinSetting = "FENBEBEX IMM STATE REGISTRY";
            var regString = RpcClient.CallString("CIAVMRPC GETPAR", RegClinSetting);
            // Empty pieces are dropped, so "AZ;;" gives a single registry.
            var registries = regString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Name and StateCode are both set to the same piece.
            var regList = registries.Select(x => new StateRegistry { Name = x, StateCode = x }).ToList();

            // With more than one registry, an "All" entry is added whose StateCode is the whole
            // raw string. For example, "AZ;NM" gives AZ, NM, and All with the code "AZ;NM".
            if (regList.Count > 1)
                regList.Add(new StateRegistry { Name = "All", StateCode = regString });

            return regList;
        }

        public string GetStateImmunizationProfile(int dfn, string state)
        {
            var result = RpcClient.CallList("BGOVIMM5 STATEPRO", dfn, state);
            // Uses Environment.NewLine, unlike the '\n' used for the print output. No error check
            // runs.
            return string.Join(Environment.NewLine, result);
        }

        public VFCInfo GetVFCInfo(int dfn)
        {
            // No error check runs. The single reply line is split on '^' for VFCInfo.
            var response = RpcClient.CallString("BGOVIMM GETVFC", dfn);

            var result = new RpcResult(response, '^');
            return new VFCInfo(result);
        }

        public string GetVisitDetail(string visitIEN)
        {
            var result = RpcClient.CallList("BGOUTL GETRPT", visitIEN);
            return string.Join(Environment.NewLine, result);
        }

        public int RequestForecastAsync(int dfn, Action<IList<string>> successHandler, Action<int, int, string> errorHandler)
        {
            // Returns the handle that CancelForecastRequest takes. The reply lines reach
            // successHandler raw, without _errorCheck or RpcResult parsing.
            return RpcClient.CallListAsync("BGOVIMM GET", new object[] { $"{dfn}^F" }, successHandler, errorHandler);
        }

        public ForecastResult RequestForecastSync(int dfn)
        {
            // The synchronous form of the forecast request. It uses the same RPC and "F" piece,
            // but checks and parses the reply.
            var groups = RpcClient.CallList("BGOVIMM GET", $"{dfn}^F");
            _errorCheck("BGOVIMM GET", groups);
            var results = RpcResult.From(groups);
            return new ForecastResult(results);
        }

        public int RequestStateRefreshAsync(string dfn, Action<string> _successHandler, Action<int, int, string> _errorHandler)
        {
            // Returns the handle that CancelStateRefreshRequest takes. Here dfn is already a
            // string.
            return RpcClient.CallStringAsync(
                "BGOVIMM4 QUERY", new string[] { dfn },
                _successHandler, _errorHandler);
        }

        public string Save(VaccinationSerializationModel vaccination)
        {
            var request = vaccination.ToRpcString();
            // The reply is returned only after _errorCheck, so a reply starting with '-' throws
            // instead of being returned.
            var result = RpcClient.CallString("BGOVIMM SET", request);
            _errorCheck("BGOVIMM SET", result);
            return result;
        }

        public void Save(RefusalSerializationModel refusal)
        {
            var requestString = refusal.ToRpcString();
            var result = RpcClient.CallString("BGOREF SET", requestString);
            _errorCheck("BGOREF SET", result);
        }

        public void SaveCaseRecord(CaseViewModel record)
        {
            var requestString = record.ToRpcString();
            var result = RpcClient.CallString("BGOVIMM SETREG", requestString);
            _errorCheck("BGOVIMM SETREG", result);
        }

        public void SaveContraindication(int dfn, string immunizationIEN, int contraindicationType)
        {
            var result = RpcClient.CallString("BGOVIMM SETCONT", $"{dfn}^{immunizationIEN}^{contraindicationType}");
            _errorCheck("BGOVIMM SETCONT", result);
        }

        public List<Provider> SearchCaseManagers(string searchTerm)
        {
            // Carets are removed because '^' separates the request pieces. A blank term returns an
            // empty list without calling the server.
            searchTerm = searchTerm?.Replace("^", "").ToUpper();
            if (string.IsNullOrWhiteSpace(searchTerm))
                return new List<Provider>();

            var screenCode = "I $D(~BIMGR(Y)),$$ACTPRV(Y)";
            // The three provider searches send the same request and differ only in the screen in
            // piece 7.
            var response = RpcClient.CallList("BGOUTL DICLKUP", $"200^{searchTerm}^^^2500^^{screenCode}^^.01");
            var values = RpcResult.From(response);
            return Provider.FromResults(values);
        }

        public List<Location> SearchLocations(string searchTerm)
        {
            searchTerm = searchTerm?.Replace("^", "").ToUpper();
            if (string.IsNullOrWhiteSpace(searchTerm))
                return new List<Location>();

            var response = RpcClient.CallList("BGOUTL DICLKUP", $"4^{searchTerm}^^^2500^^^^.01");
            var values = RpcResult.From(response);
            return Location.FromResults(values);

        }

        public List<Provider> SearchOrderingProviders(string searchTerm)
        {
            // Unlike the other searches, there is no blank check here, so an empty or null term
            // still calls the server.
            searchTerm = searchTerm?.Replace("^", "").ToUpper();

            var screenCode = "I $$ACTPRV(Y),$$KEYSCRN~BGOUTL3(\"ORES\",Y)";
            var response = RpcClient.CallList("BGOUTL DICLKUP", $"200^{searchTerm}^^^2500^^{screenCode}^^.01");
            var values = RpcResult.From(response);
            return Provider.FromResults(values);
        }

        public List<Provider> SearchProviders(string searchTerm)
        {
            searchTerm = searchTerm?.Replace("^", "").ToUpper();
            if (string.IsNullOrWhiteSpace(searchTerm))
                return new List<Provider>();

            var screenCode = "I $$ACTPRV(Y)";
            var response = RpcClient.CallList("BGOUTL DICLKUP", $"200^{searchTerm}^^^2500^^{screenCode}^^.01");
            var values = RpcResult.From(response);
            return Provider.FromResults(values);
        }

        public List<VaccineSearchResult> SearchVaccines(VaccineSearchScope scope, string searchText)
        {
            // The scope supplies the screen that is sent in piece 7.
            var screenCode = scope.GetScreenCode();

            // disallow caret
            searchText = searchText?.Replace("^", "").Trim().ToUpper() ?? "";
            var request = $"9999999.14^{searchText}^^^^C~D~B^{screenCode}^1^.01;.02;.03;1.14;.07";
            var response = RpcClient.CallList("BGOUTL DICLKUP", request);
            return VaccineSearchResult.FromResults(response);
        }

        /// <summary>
        /// A blank reply counts as success. Only a reply whose first character is '-' throws.
        /// </summary>
        private void _errorCheck(string rpc, string response)
        {
            if (string.IsNullOrWhiteSpace(response))
                return;

            if (response[0] == '-')
                throw new RpcResultException(rpc, response);
        }

        private void _errorCheck(string rpc, IEnumerable<string> response)
        {
            // Only an empty or single-line reply is checked. A reply of several lines is never
            // treated as an error, even when its first line starts with '-'. An empty list gives a
            // null first line, which passes.
            if (response == null || response.Count() > 1)
                return;
            _errorCheck(rpc, response.FirstOrDefault());
        }
    }
}
