/*
 * The E&M data the view model reads and writes: service types, levels and options, the visit's
 * CPT entries, the patient type, the stop code, the suppress settings and the security check.
 * EMRepository answers through the server's remote calls, DummyEMRepository from made-up data.
 */
using System.Collections.Generic;
using EAndMWPF.Model;
using EAndMWPF.ViewModel;

namespace EAndMWPF.Repository
{
    public interface IEMRepository
    {
        SecurityKeyCheck CheckSecurity(IEnumerable<string> keys, IEnumerable<string> parameters);
        void DeleteCPT(string vFileIEN);
        List<CPT> GetCPTs(string dfn, string encounterIen);
        string GetLongCPTName(string cpt);
        List<EMOption> GetOptions(string serviceTypeIEN, string serviceLevelIEN, string dfn);
        PatientType GetPatientType(string dfn);
        List<ServiceLevel> GetServiceLevels(string stopCode, string serviceTypeIEN);
        List<ServiceType> GetServiceTypes();
        string GetStopCode(string encounterIEN);
        bool HideEmergencyServiceType();
        bool HideHospitalServiceType();
        CPT SaveCPT(string dfn, string encounterIEN, EMOption option);
    }
}
