/*
 * Stand-in for the host's context objects (CSS_Patient, CSS_Encounter, CSS_User, CSS_Site, CIA_VIM):
 * each reads the current patient, visit, user and site of its session (Session.cs); the session
 * hands them out through FindServiceByCLSID / FindServiceByProgID.
 */
using System;
using System.Runtime.InteropServices;
using CIA_CSS;

namespace CSS_Patient
{
    [Guid("5B0C1E2A-7D43-4F6A-8E21-3A9C4D5E6F01")]
    public class PatientClass : ICSS_Patient
    {
        private readonly CSS_SessionClass _session;
        internal PatientClass(CSS_SessionClass s) { _session = s; }

        public int Handle => _session.Patient?.Dfn ?? 0;
        public string Name => _session.Patient?.Name ?? "";
        public DateTime DOB => _session.Patient?.DOB ?? default;
        public bool IsInpatient => _session.Patient?.IsInpatient ?? false;
        public DateTime AdmitDate => _session.Patient?.AdmitDate ?? default;
    }
}

namespace CSS_Encounter
{
    [Guid("5B0C1E2A-7D43-4F6A-8E21-3A9C4D5E6F02")]
    public class EncounterClass : ICSS_Encounter
    {
        private readonly CSS_SessionClass _session;
        internal EncounterClass(CSS_SessionClass s) { _session = s; }

        /// <summary>Setting it changes the encounter to that visit through the host's context-change protocol.</summary>
        public int Handle { get => _session.Visit?.Ien ?? 0; set => _session.ChangeEncounter(value); }
        public bool Locked => _session.Visit?.Locked ?? false;
        public DateTime DateTime => _session.Visit?.DateTime ?? default;
        public int Location => _session.Visit?.LocationIen ?? 0;
        public string VisitStr => _session.Visit?.VisitStr ?? "";
        public bool Prepared => _session.Visit != null;
        public int Provider => _session.Visit?.ProviderIen ?? 0;
        public bool Inpatient => _session.Visit?.ServiceCategory == "H" || _session.Visit?.ServiceCategory == "I";
        public bool Prepare(TxOptionFlags Flags = TxOptionFlags.ofNone) => Prepared;
    }
}

namespace CSS_User
{
    [Guid("5B0C1E2A-7D43-4F6A-8E21-3A9C4D5E6F03")]
    public class UserClass : ICSS_User
    {
        private readonly CSS_SessionClass _session;
        internal UserClass(CSS_SessionClass s) { _session = s; }

        public int Handle => _session.User?.Duz ?? 0;
        public string Name => _session.User?.Name ?? "";
        public string ESig => "";
        public bool HasKey(string Key) => _session.User?.Keys.Contains(Key) ?? false;
    }
}

namespace CSS_Site
{
    [Guid("5B0C1E2A-7D43-4F6A-8E21-3A9C4D5E6F04")]
    public class SiteClass : ICSS_Site
    {
        private readonly CSS_SessionClass _session;
        internal SiteClass(CSS_SessionClass s) { _session = s; }

        public int Handle => _session.Server.SiteHandle;
        public string LongName => _session.Server.SiteName;
    }
}

namespace CIA_VIM
{
    [Guid("5B0C1E2A-7D43-4F6A-8E21-3A9C4D5E6F05")]
    public class VIMClass : IVIM
    {
        private readonly CSS_SessionClass _session;
        internal VIMClass(CSS_SessionClass s) { _session = s; }

        /// <summary>Shows the component: the host sets what that means (its tab).</summary>
        public void BringToFront(object Component) => _session.BringToFront?.Invoke(Component);
    }
}
