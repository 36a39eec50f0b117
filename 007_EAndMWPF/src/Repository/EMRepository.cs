/*
 * Wraps the health record server's remote calls for evaluation-and-management coding. Each public
 * method sends one named call through RpcClient and turns the returned string or lines into model
 * objects. Most lookups and writes also pass the reply through _checkResponseForError, which
 * throws RpcResultException when the reply is a two-piece caret string whose first piece is a
 * negative number. Parsed service levels get extra flags from three fixed name lists. The class
 * keeps no per-instance state, and the only shared data are those static lists, so the methods can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EAndMWPF.Model;
using EAndMWPF.Util;
using EAndMWPF.ViewModel;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.VueCentric;

namespace EAndMWPF.Repository
    {
    public class EMRepository : IEMRepository
        {
        /// <summary>
        /// List of service levels for which there can only be one selected.
        /// </summary>
        private static readonly string[] _singleSelectionServiceLevels =
            {
            "Office Visit",
            "Emergency Visit",
            "Emergency Dept Visit",
            "Home Visit",
            "INITIAL HOSPITAL INPATIENT SERVICES",
            "INITIAL NURSING FACILITY CARE",
            "INTIAL NURSING FACILITY CARE"
            };

        /// <summary>
        /// Names in this list are compared after trimming, and a match only sets
        /// IsSingleSelectionForNewEstablished, never IsSingleSelection.
        /// </summary>
        private static readonly string[] _newEstablishedSingleSelectionServiceLevels =
            {
            "Preventive Medicine Services",
            };

        /// <summary>
        /// A match in this list sets AddOnly whatever the two single-selection lists say, so one
        /// name could carry both kinds of flag.
        /// </summary>
        private static readonly string[] _addOnlyServiceLevels =
            {
            "SUBSEQUENT HOSPITAL INPATIENT SERVICES"
            };

        /// <summary>
        /// Checks the first part of an RPC result for an error that is returned
        /// as a negative integer. This would be the standard error format
        /// that an RENSAVIO.Common.VueCentric.RpcClient would throw an exception
        /// on, but this library throws an exception that is specific to this protoytpe app.
        /// </summary>
        /// <param name="response">
        /// Result returned from an RpcClient call. This calls be an empty string or null,
        /// which are simply ignored by this method.
        /// </param>
        public void _checkResponseForError(string response)
            {
            if (string.IsNullOrEmpty(response))
                return;

            // Only a reply with exactly two caret pieces is inspected: "-1^message" splits into
            // "-1" and "message" and throws, "-1^a^b" has three pieces and passes silently, and
            // "5^x" passes because 5 is not negative.
            string[] parts = response.Split('^');
            if (parts.Length != 2)
                return;

            long partCode;
            if (long.TryParse(parts[0], out partCode) && (partCode < 0))
                throw new RpcResultException(response);
            }

        public SecurityKeyCheck CheckSecurity
        (
            IEnumerable<string> keys,
            IEnumerable<string> parameters
        )
            {
            // Keys are joined with '|', parameters are joined with '|', and the two lists are
            // joined with '^'. For example, keys {A, B} and parameters {X} become "A|B^X", and
            // that same text is handed to SecurityKeyCheck along with the reply.
            string keyList = string.Join("|", keys);
            string paramList = string.Join("|", parameters);
            string joinedCheckText = keyList + "^" + paramList;
            string result = RpcClient.CallString
            (
                "BGOUTL CHKSEC",
                joinedCheckText
            );
            // The reply is not passed through _checkResponseForError here, so SecurityKeyCheck
            // receives it unchanged.
            return new SecurityKeyCheck(joinedCheckText, result);
            }

        /// <summary>
        /// Deletes a CPT entry from the database.
        /// </summary>
        /// <param name="vFileIEN">
        /// IEN of the CPT entry in the V CPT file (9000010.18).
        /// </param>
        public void DeleteCPT(string vFileIEN)
            {
            // A negative-code reply throws RpcResultException, and any other reply is discarded.
            string result = RpcClient.CallString("BGOVCPT DEL", vFileIEN);
            _checkResponseForError(result);
            }

        public List<CPT> GetCPTs(string dfn, string encounterIen)
            {
            // The single argument has four caret pieces with an empty second piece, so patient 12
            // and encounter 34 give "12^^34^MEDICAL".
            var cptStrings = RpcClient.CallList
            (
                "BGOVCPT GET",
                string.Join("^", new[] { dfn, "", encounterIen, "MEDICAL" })
            );

            // Every returned line becomes one CPT through CPT.FromRpcResult, and there is no
            // error-code check on this reply.
            return
                cptStrings
                    .Select(x => CPT.FromRpcResult(new RpcResult(x)))
                    .ToList();
            }


        public string GetLongCPTName(string cpt)
            {
            // The reply is returned as is, without an error check, so callers receive whatever
            // text comes back.
            return RpcClient.CallString("BGOCPTPR GETLNAME", cpt);
            }


        public List<EMOption> GetOptions
        (
            string serviceTypeIEN,
            string serviceLevelIEN,
            string dfn
        )
            {
            // The service type and level IENs travel as one semicolon-joined argument, for example
            // "6;17", and the patient is sent as a separate second argument.
            var results =
                RpcClient.CallList
                (
                    "BGOVEM GETDATA",
                    string.Join(";", serviceTypeIEN, serviceLevelIEN),
                    dfn
                );

            // The first returned line is always dropped, so a reply of one line or none yields an
            // empty list, and each later line becomes one EMOption.
            var options =
                results
                    .Skip(1)
                    .Select(x => EMOption.FromRpcResult(new RpcResult(x)))
                    .ToList();

            return options;
            }


        public PatientType GetPatientType(string dfn)
            {
            // Only an exact "1" means a new patient. "0", an empty reply or any other text maps to
            // Established, and a negative-code reply has already thrown before this point.
            string result = RpcClient.CallString("BGOUTL FIRVIS", dfn);
            _checkResponseForError(result);
            return result == "1" ? PatientType.New : PatientType.Established;
            }


        /// <summary>
        /// Gets a list of service levels based on the stop code passed in and the selected service type.
        /// </summary>
        /// <param name="stopCode">Stop code used to identify the service levels associated with it in RPMS.</param>
        /// <param name="serviceTypeIEN">Selected service type IEN used to identify the service levels associated with it in RPMS.</param>
        /// <returns>List of service level objects</returns>
        /// <remarks>The RPC being called has a line for each of the two service levels in the database. Some sites may not want one of the two service levels.  This is why we check for null or empty strings at the end.</remarks>
        public List<ServiceLevel> GetServiceLevels(string stopCode, string serviceTypeIEN)
            {
            var results = RpcClient.CallList
            (
                "BGOVEM GETSL",
                stopCode, 
                serviceTypeIEN
            );

            //Empty or only empty strings returned? Return empty list.
            if (results.Count == 0 || results.All(string.IsNullOrEmpty))
                return new List<ServiceLevel>();

            // This point is reached only when at least one line is non-empty. Any empty lines
            // mixed in with the others still go through ServiceLevel.FromRpcResult.
            var serviceLevels =
                results
                    .Select(x => ServiceLevel.FromRpcResult(new RpcResult(x)))
                    .ToList();

            // Flags are set on the parsed objects in place before the list is returned.
            _applySingleSelectionFlags(serviceLevels);
            return serviceLevels;
            }

        /// <summary>
        /// A name in the first list sets IsSingleSelection; otherwise a trimmed match in the
        /// new/established list sets IsSingleSelectionForNewEstablished, so this method never sets
        /// both. AddOnly is checked separately. Only the new/established comparison trims, so "
        /// Office Visit " with surrounding spaces misses the first list, while " Preventive
        /// Medicine Services " still matches the second.
        /// </summary>
        private static void _applySingleSelectionFlags(List<ServiceLevel> serviceLevels)
            {
            foreach (ServiceLevel sl in serviceLevels)
                {
                /*
                 * Note: when changing which serviceLevels are single selection items based
                 * on the constants defined at the top of this class, the ServiceLevelOption
                 * model class 'yellowfyServicLevels' variable has to be updated as well.
                 */
                if (_singleSelectionServiceLevels.Any(x => sl.Name.EqualsI(x)))
                    sl.IsSingleSelection = true;
                else if (_newEstablishedSingleSelectionServiceLevels.Any(x => sl.Name.Trim().EqualsI(x)))
                    sl.IsSingleSelectionForNewEstablished = true;

                if (_addOnlyServiceLevels.Any(x => sl.Name.EqualsI(x)))
                    sl.AddOnly = true;
                }
            }

        /// <summary>
        /// Get the list of service types
        /// </summary>
        /// <returns>List of service type objects</returns>
        /// <remarks>We are hardcoding the service types here right now as that is 
        /// what is inCiaConstants.Encounter.XXX. We have flags that tell us not to 
        /// show Emergency Service types and Hospital service types, but those do not
        /// take the constants into account when filtering the list.
        ///</remarks>
        public List<ServiceType> GetServiceTypes()
            {
            // A new list is built on every call in this fixed order, so callers may change it
            // freely. The suppress settings read by HideEmergencyServiceType and
            // HideHospitalServiceType are not applied here.
            return new List<ServiceType>
            {
            new ServiceType("6", "Office or Other Outpatient Services"),
            new ServiceType("4", "Hospital Inpatient and Observation Care Services"),
            new ServiceType("1", "Consultations"),
            new ServiceType("2", "Emergency Department Services"),
            new ServiceType("5", "Nursing Facility Services"),
            new ServiceType("3", "Home or Residence Services")
            };
            }


        public string GetStopCode(string encounterIEN)
            {
            // Negative-code replies throw, and any other reply, including an empty one, is
            // returned unchanged as the stop code.
            string result =
                RENSAVIO.Common.VueCentric.RpcClient.CallString("BGOUTL VCLN", encounterIEN);
            _checkResponseForError(result);
            return result;
            }


        public bool HideEmergencyServiceType()
            {
            // Only an exact reply of "1" hides the type; an empty reply or any other value leaves
            // it shown.
            bool result =
                RpcClient.CallString
                    ("CIAVMRPC GETPAR", "FENBEBEX E&M SUPPRESS ER CODES") == "1";
            return result;
            }
        

        public bool HideHospitalServiceType()
            {
            // Follows the same rule as HideEmergencyServiceType, but reads a different parameter
            // name.
            bool result =
                RpcClient.CallString
                    ("CIAVMRPC GETPAR", "FENBEBEX E&M SUPPRESS HOSP CODES") == "1";
            return result;
            }


        public CPT SaveCPT
        (
            string dfn,
            string encounterIEN,
            EMOption option
        )
            {
            // The initializer adds the encounter IEN, CPT IEN and patient in that order. Later
            // slots are then set by index, and the whole set is sent as one caret-joined string.
            var rpcArgs = new RpcArgs(20) { encounterIEN, option.CPTIEN, dfn };

            // Timed codes send a time and a description instead of a quantity, so slot 5 stays
            // unset on this path.
            if (option.RequiresTotalTime)
                {
                // Zero time throws before any call reaches the server, so nothing is saved.
                if (option.UserEnteredTime == 0)
                    throw new InvalidOperationException
                    (
                        "Time entry is required for this code but was not supplied"
                    );

                // Time and interval are joined by a semicolon, so 25 with an interval of 15 gives
                // "25;15".
                rpcArgs[11] =
                    string.Format
                    (
                        "{0};{1}",
                        option.UserEnteredTime,
                        option.TimeEntryInterval
                    );

                rpcArgs[12] = option.Description;
                }
            else
                rpcArgs[5] = "1"; // quantity of 1

            string result = RpcClient.CallString("BGOVCPT SET", rpcArgs.AsDelimitedString("^"));
            // The error check runs before the CPT is built, so a failed save throws instead of
            // returning an object.
            _checkResponseForError(result);
            // The raw reply becomes the second constructor argument, and the third argument is
            // null.
            return new CPT(option.CPTCode, result, null);
            }
        }
    }
