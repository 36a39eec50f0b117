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
        private readonly CSS_SessionClass _s;
        internal PatientClass(CSS_SessionClass s) { _s = s; }

        public int Handle => _s.Patient?.Dfn ?? 0;
        public string Name => _s.Patient?.Name ?? "";
        public DateTime DOB => _s.Patient?.DOB ?? default;
        public bool IsInpatient => _s.Patient?.IsInpatient ?? false;
        public DateTime AdmitDate => _s.Patient?.AdmitDate ?? default;
    }
}

namespace CSS_Encounter
{
    [Guid("5B0C1E2A-7D43-4F6A-8E21-3A9C4D5E6F02")]
    public class EncounterClass : ICSS_Encounter
    {
        private readonly CSS_SessionClass _s;
        internal EncounterClass(CSS_SessionClass s) { _s = s; }

        /// <summary>Setting it changes the encounter to that visit through the host's context-change protocol.</summary>
        public int Handle { get => _s.Visit?.Ien ?? 0; set => _s.ChangeEncounter(value); }
        public bool Locked => _s.Visit?.Locked ?? false;
        public DateTime DateTime => _s.Visit?.DateTime ?? default;
        public int Location => _s.Visit?.LocationIen ?? 0;
        public string VisitStr => _s.Visit?.VisitStr ?? "";
        public bool Prepared => _s.Visit != null;
        public int Provider => _s.Visit?.ProviderIen ?? 0;
        public bool Inpatient => _s.Visit?.ServiceCategory == "H" || _s.Visit?.ServiceCategory == "I";
        public bool Prepare(TxOptionFlags Flags = TxOptionFlags.ofNone) => Prepared;
    }
}

namespace CSS_User
{
    [Guid("5B0C1E2A-7D43-4F6A-8E21-3A9C4D5E6F03")]
    public class UserClass : ICSS_User
    {
        private readonly CSS_SessionClass _s;
        internal UserClass(CSS_SessionClass s) { _s = s; }

        public int Handle => _s.User?.Duz ?? 0;
        public string Name => _s.User?.Name ?? "";
        public string ESig => "";
        public bool HasKey(string Key) => _s.User?.Keys.Contains(Key) ?? false;
    }
}

namespace CSS_Site
{
    [Guid("5B0C1E2A-7D43-4F6A-8E21-3A9C4D5E6F04")]
    public class SiteClass : ICSS_Site
    {
        private readonly CSS_SessionClass _s;
        internal SiteClass(CSS_SessionClass s) { _s = s; }

        public int Handle => _s.Server.SiteHandle;
        public string LongName => _s.Server.SiteName;
    }
}

namespace CIA_VIM
{
    [Guid("5B0C1E2A-7D43-4F6A-8E21-3A9C4D5E6F05")]
    public class VIMClass : IVIM
    {
        private readonly CSS_SessionClass _s;
        internal VIMClass(CSS_SessionClass s) { _s = s; }

        /// <summary>Shows the component: the host sets what that means (its tab).</summary>
        public void BringToFront(object Component) => _s.BringToFront?.Invoke(Component);
    }
}
