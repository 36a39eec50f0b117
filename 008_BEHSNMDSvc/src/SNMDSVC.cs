/*
 * Opens modal clinical terminology lookup dialogs and packs the user's choice into a
 * caret-delimited string for a COM caller. The constructor attaches to the host by building an
 * EhrFramework from the host context's session, passing one event shim for both event roles. Every
 * Execute overload gets its remote session from that framework and sets the app context. It then
 * fills in search text, plus optional subset lists or laterality, shows the dialog, and reads the
 * chosen values back once the dialog closes. Dispose releases the shim, while framework teardown
 * does nothing.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using RENSAVIO.Common;
using VueCentric = RENSAVIO.Common.VueCentric;
using System.Runtime.InteropServices;
using IndianHealthService.BMXNet;
using IndianHealthService.BMXNet.EHR;
using IndianHealthService.BMXNet.Model;
using IndianHealthService.SNOMEDCTSearch;

namespace BEHSNMDSvc
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("78BA9201-1BAE-4341-B8F5-54762E12825F")]
    [ProgId("BEHSNMDSVC.SNMDSVC")]
    [ComVisible(true)]
    public class SNMDSVC : IDisposable
    {
        private EhrFramework _framework;
        private EventClassShim _events = new EventClassShim();
        /// <summary>
        /// Field separator for every returned string; the ICD value goes through MFunctions.Xlate
        /// with this separator and a pipe before being appended.
        /// </summary>
        private const String U = "^";

        public string Execute()
        {
            // An empty search value opens the dialog without preset search text.
            return Execute("");
        }

        public string Execute(string ValueToSearch)
        {
            DSNOMEDCTLookup vSNMD = new DSNOMEDCTLookup();
            vSNMD.SNOMEDCTRemoteSession = RemoteSession;
            // The app context is set on the assigned session object, so it is in place before the
            // dialog runs any lookups.
            vSNMD.SNOMEDCTRemoteSession.AppContext = "BSTSRPC";
            vSNMD.SearchValue = ValueToSearch;
            vSNMD.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            vSNMD.ShowDialog();
            // Fields are description id, concept id, description, ICD list; for example "D1",
            // "C1", "Heart" give "D1^C1^Heart^" followed by the translated ICD value.
            string result = vSNMD.DescriptionID + U + vSNMD.ConceptID + U + vSNMD.Description + U + MFunctions.Xlate(vSNMD.ICD, U, "|");
            vSNMD.Dispose();
            return result;
        }

        public string ExecuteSubList(string Defaults, string Selected)
        {
            return ExecuteSubList(Defaults, Selected, "");
        }

        public string ExecuteSubList(string Defaults, string Selected, string ValueToSearch)
        {
            DSNOMEDCTLookup vSNMD = new DSNOMEDCTLookup();
            vSNMD.SNOMEDCTRemoteSession = RemoteSession;
            vSNMD.SNOMEDCTRemoteSession.AppContext = "BSTSRPC";
            vSNMD.SearchValue = ValueToSearch;

            ArrayList subsetDefaults = new ArrayList(); ArrayList subsetSelected = new ArrayList();

            // Split breaks only on CRLF, so LF-only input stays one element; an empty string
            // yields a single empty element, so neither list is ever empty.
            subsetDefaults.AddRange(Regex.Split(Defaults, "\r\n"));
            subsetSelected.AddRange(Regex.Split(Selected, "\r\n"));

            vSNMD.DefaultSubset = subsetDefaults;
            vSNMD.SelectedSubset = subsetSelected;

            vSNMD.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            vSNMD.ShowDialog();
            string result = vSNMD.DescriptionID + U + vSNMD.ConceptID + U + vSNMD.Description + U + MFunctions.Xlate(vSNMD.ICD, U, "|");
            vSNMD.Dispose();
            return result;
        }

        public string ExecuteICD9toSNMD(string ValueToSearch, string Defaults, string Selected)
        {
            // This dialog starts from a diagnosis code instead of free text.
            ICD9ToSNOMEDCTLookup vSNMD1 = new ICD9ToSNOMEDCTLookup();
            vSNMD1.SNOMEDCTRemoteSession = RemoteSession;
            vSNMD1.SNOMEDCTRemoteSession.AppContext = "BSTSRPC";

            ArrayList subsetDefaults = new ArrayList(); ArrayList subsetSelected = new ArrayList();
            subsetDefaults.AddRange(Regex.Split(Defaults, "\r\n"));
            subsetSelected.AddRange(Regex.Split(Selected, "\r\n"));

            vSNMD1.DefaultSubset = subsetDefaults;
            vSNMD1.SelectedSubset = subsetSelected;
            vSNMD1.SearchValue = ValueToSearch;

            vSNMD1.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            vSNMD1.ShowDialog();
            // The last field is the dialog's SearchValue as it stands after closing, not an ICD
            // list.
            string result = vSNMD1.DescriptionID + U + vSNMD1.ConceptID + U + vSNMD1.Description + U + vSNMD1.SearchValue;
            vSNMD1.Dispose();
            return result;
        }

        public String ExecuteLaterality(String ValueToSearch, Boolean EnableLaterality = false)
        {
            DSNOMEDCTLookup vSNMD = new DSNOMEDCTLookup();
            vSNMD.SNOMEDCTRemoteSession = RemoteSession;
            vSNMD.SNOMEDCTRemoteSession.AppContext = "BSTSRPC";
            vSNMD.SearchValue = ValueToSearch;
            // Only this overload sets the laterality flag; the others leave the dialog's own
            // default.
            vSNMD.EnableLaterality = EnableLaterality;
            vSNMD.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            vSNMD.ShowDialog();
            // After the four base fields come internal and external laterality joined by a tilde,
            // then the display flag, default status and episodicity flag; Boolean.ToString gives
            // "True" or "False".
            string result = vSNMD.DescriptionID + U + vSNMD.ConceptID + U + vSNMD.Description + U + MFunctions.Xlate(vSNMD.ICD, U, "|") + U + vSNMD.InternalLateralityValues + "~" + vSNMD.ExternalLateralityValues + U + vSNMD.DisplayLaterality.ToString() + U + vSNMD.DefaultStatus + U + vSNMD.RequireEpisodicity.ToString();
            vSNMD.Dispose();
            return result;
        }

        #region EHR Framework Plumbing
        /// <summary>
        /// These accessors read _framework, which is set only in the constructor path, so they need
        /// construction to have succeeded.
        /// </summary>
        private LocalSession LocalSession
        {
            get { return _framework.LocalSession; }
        }

        private Context Context
        {
            get { return LocalSession.Context; }
        }

        private RemoteSession RemoteSession
        {
            get { return _framework.RemoteSession; }
        }

        #endregion EHR Framework Plumbing

        #region Setup/Teardown

        public SNMDSVC() //constructor
        {
            // Construction needs a live host session from VueCentric.Context.Session; without it
            // the framework cannot be built.
            AttachToEhr(this);
        }

        public void Dispose()
        {
            // The null check and reset make repeated Dispose calls skip the shim after the first.
            if (_events != null) _events.Dispose();
            _events = null;
            TeardownFramework();
        }

        private void AttachToEhr(object aConsumer)
        {
            SetupFramework();
            _framework.AttachTo(aConsumer);
        }

        private void SetupFramework()
        {
            // The same shim object serves as both event arguments.
            _framework = EhrFramework.On((CIA_CSS.CSS_Session) VueCentric.Context.Session, _events, _events);
        }

        private void TeardownFramework()
        {
        }

        #endregion Setup/Teardown

         #region Private Classes
        /// <summary>
        /// Satisfies the host's event interfaces with empty callbacks, so incoming events and RPC
        /// callbacks are accepted and ignored.
        /// </summary>
        private class EventClassShim : IEhrEvents, CIA_CSS.ICSS_SessionEvents, IDisposable
        {
            public event EventHandler<ContextChangedArgs> ContextChanged;

            public event EventHandler<ContextChangingArgs> ContextChanging;
            public void EventCallback(string EventType, string EventStub)
            {
            }

            public void RPCCallback(int Handle, string Data)
            {
            }

            public void RPCCallbackError(int Handle, int ErrorCode, string ErrorText)
            {
            }

            public void Dispose()
            {
                // Clearing the events drops every subscriber reference.
                ContextChanged = null;
                ContextChanging = null;
            }
        }

        #endregion Private Classes
    }
}
