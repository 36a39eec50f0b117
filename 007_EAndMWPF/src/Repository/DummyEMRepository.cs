/*
 * In-memory IEMRepository used by the designer constructor; nothing is sent anywhere, and most
 * values are generated. GetOptions and GetServiceLevels share the single counter i, so each call
 * continues numbering where the last one stopped and names stay distinct.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using EAndMWPF.Model;
using EAndMWPF.Util;
using EAndMWPF.ViewModel;

namespace EAndMWPF.Repository
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class DummyEMRepository : IEMRepository
    {
        public PatientType PatientTypeToReturn { get; set; }
        private Random _rand = new Random();
        private int    i;

        public SecurityKeyCheck CheckSecurity(IEnumerable<string> keys, IEnumerable<string> parameters)
        {
            // Fixed answer for the same keys and parameter that the view model checks.
            return new SecurityKeyCheck("BGOZ VIEW ONLY|PROVIDER|BGOZ VCPT EDIT^FENBEBEX DISABLE E&M EDITING", "0|1|1^0");
        }

        public void DeleteCPT(string cptIEN)
        {
            Debug.WriteLine($"Pretending to delete CPTIEN '{cptIEN}'");
        }

        /// <summary>
        /// Codes are the multiples of 3 from 0 to 99, 34 entries, with no VFile IEN set.
        /// </summary>
        public List<CPT> GetCPTs(string dfn, string encounterIen)
        {
            var items = new List<CPT>();
            for(int i = 0; i < 100; i++)
                if(i % 3 == 0) items.Add(new CPT {CPTCode = $"{i}"});

            return items;
        }

        public string GetLongCPTName(string cpt) =>
            "THIS IS SAMPLE LONG CPT NAME TEXT TO ACT AS A PLACEHOLDER FOR '" + cpt + "'. RPMS RETURNS THIS TEXT IN ALL CAPS.";

        /// <summary>
        /// Ten options per call with random codes from 0 to 100, so codes may repeat and may match
        /// GetCPTs. Of the ten, the first five are Established, the next three New and the last two
        /// Both; odd counter values get a 30-minute time interval.
        /// </summary>
        public List<EMOption> GetOptions(string serviceTypeIEN, string serviceLevelIEN, string dfn)
        {
            var options = new List<EMOption>();
            for(int end = i + 10; i < end; i++)
            {
                int cpt = _rand.Next(0, 101);
                var eMOption = new EMOption
                    {
                    Age = $"Age{i}",
                    ApproximateTime = $"AppointmentTime{i}",
                    HistoryAndExamination = $"HistoryAndExamination{i}",
                    CPTCode = cpt.ToString(),
                    Description = $"Description{i}",
                    IsActivated = false,
                    MedicalDecision = $"MedicalDecision{i}",
                    NewOrEstablished = PatientType.New,
                    Time = $"Time{i}",
                    DefaultSortSequence = i * -1
                    };
                eMOption.TimeEntryInterval = i % 2 == 1 ? 30 : 0;

                eMOption.NewOrEstablished = i > end - 3 ? PatientType.Both : (i > end - 6 ? PatientType.New : PatientType.Established);

                options.Add(eMOption);
            }

            return options;
        }

        /// <summary>
        /// Returns PatientTypeToReturn unless it is Both; otherwise returns New or Established at
        /// random.
        /// </summary>
        public PatientType GetPatientType(string dfn)
        {
                    if(PatientTypeToReturn != PatientType.Both)
                        return PatientTypeToReturn;
                    if(_rand.Next(0, 2) == 1) return PatientType.New;
                    return PatientType.Established;
        }

        /// <summary>
        /// Five levels per call. With no type IEN they belong to type 6, the first type in
        /// GetServiceTypes, so the default tab is found. Random option counts include 0, so some
        /// levels get dropped by the view model.
        /// </summary>
        public List<ServiceLevel> GetServiceLevels(string stopCode, string serviceTypeIEN)
        {
            var levels = new List<ServiceLevel>();
            int end =    i + 5;
            if(string.IsNullOrEmpty(serviceTypeIEN)) serviceTypeIEN = "6";

            for(; i < end; i++)
                levels.Add(new ServiceLevel
                    {
                    ServiceTypeIEN = serviceTypeIEN,
                    IEN = $"IEN{i}",
                    Name = $"Service Level {i}",
                    AvailableOptionCount = _rand.Next(0, 16),
                    IsSingleSelection = (_rand.Next(0, 2) % 2) == 1
                    });

            return levels;
        }

        public List<ServiceType> GetServiceTypes() =>
            new List<ServiceType>
                {
                new ServiceType("6", "Office or Other Outpatient Services"),
                new ServiceType("4", "Hospital Inpatient and Observation Care Services"),
                new ServiceType("1", "Consultations"),
                new ServiceType("2", "Emergency Department Services"),
                new ServiceType("5", "Nursing Facility Services"),
                new ServiceType("3", "Home or Residence Services")
                };

        /// <summary>
        /// An empty stop code keeps patient type Both in the view model, so no options are shaded.
        /// </summary>
        public string GetStopCode(string encounterIEN) => "";

        /// <summary>
        /// Both hide checks return false, so all six types stay visible.
        /// </summary>
        public bool HideEmergencyServiceType() => false;

        public bool HideHospitalServiceType() => false;

        /// <summary>
        /// Returns a CPT with the option's code and a non-empty VFile IEN, which the view model's
        /// save accepts.
        /// </summary>
        public CPT SaveCPT(string dfn, string encounterIEN, EMOption option)
        {
            Debug.WriteLine($"Pretending to save DFN '{dfn}' EncounterIEN '{encounterIEN}' CPT '{option.CPTCode}' Minutes: '{option.UserEnteredTime}'");
            return new CPT(option.CPTCode, "Stand-in CPTIEN instead of VFileIEN");
        }
    }
}
