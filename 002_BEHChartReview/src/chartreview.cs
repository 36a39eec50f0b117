/*
 * Shows three buttons, one each for problems, allergies and medications, that record and display
 * whether the list was reviewed, updated or marked as having no active entries. Clicks and
 * "CHARTREVIEW" session events go through ProcessAction, which fills a per-domain, per-action slot
 * in ActionInfo. Reviewed and no-active actions are queued with the ESig service, and updated ones
 * stay pending until Pending runs. A "SIGN" event or Pending sends the slot to the server with the
 * "BGOVUPD SET" call. GetPAM then reads the saved states back with "BGOVUPD2 REVIEW" and repaints
 * the buttons through SetButtonState. ActionInfo, HasActiveData and DomainActions are the shared
 * state that every path reads and writes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BEHESigService;
using CIA_CSS;
using CSS_Encounter;
using RENSAVIO.ActiveForms;
using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;

namespace BEHChartReview
{
    /// <summary>
    /// A UI control hosted in the encounter session, with a fixed COM identity from the Guid
    /// attribute; it receives session events through ICSS_SessionEvents and encounter notifications
    /// through Canceled, Committed and Pending.
    /// </summary>
    [Guid("CED564CE-246A-4194-BBE3-7DED40244952")]
    public class ChartReview : TvcBaseForm, ICSS_SessionEvents, ICSS_EncounterEvents
    {
        // domains
        private const int PROBLEMLIST = 0;
        /// <summary>
        /// Domain indexes are the first index of ActionInfo and of HasActiveData, and they must
        /// match the DomainType values so that (int)da.Domain can index ActionInfo in the SIGN
        /// branch of EventCallback.
        /// </summary>
        private const int ADVERSREACT = 1;
        private const int MEDICATIONS = 2;
        private const int UNK = -1;

        // actions
        private const int REVIEWD = 0;
        /// <summary>
        /// Action indexes are the second index of ActionInfo and match DomainState values 0 to 2,
        /// so GetPAM and the SIGN branch can index a slot with (int)state.
        /// </summary>
        private const int UPDATED = 1;
        private const int NOACTIV = 2;

        /// <summary>
        /// Every ESig.Add call and the no-active and reviewed removals in ProcessAction use this
        /// signature type.
        /// </summary>
        public const int ESIGTYPE = 100;

        public ChartReview()
        {
            // Must run first because the constructor body below sets Tag and BackColor on controls
            // that it creates.
            InitializeComponent();
            HelpFile = @"BEHChartReview.chm";  // see ms-help://MS.VSCC.v90/MS.MSDNQTR.v90.en/vslangcon/html/Lang_Visual_Basic_Code_Focused_Help.htm for bug info w/ .net 3.5, VS 9.0
            BackColor = Color.FromKnownColor(KnownColor.Control);  // Workaround for color bug when control embedded in another .Net control
            pnl.BackColor = Color.FromKnownColor(KnownColor.Control);

            // The Tags are set here as int values, replacing the designer's string Tags, because
            // SetButtonState and btn_Click unbox Tag with a direct (int) cast. Any exception in
            // this block skips the remaining setup and is only reported.
            try
            {
                // initialize local array
                btnPL.Tag = PROBLEMLIST;
                ActionInfo[PROBLEMLIST, REVIEWD] = new DomainActionInfo();
                ActionInfo[PROBLEMLIST, UPDATED] = new DomainActionInfo();
                ActionInfo[PROBLEMLIST, NOACTIV] = new DomainActionInfo();
                btnAR.Tag = ADVERSREACT;
                ActionInfo[ADVERSREACT, REVIEWD] = new DomainActionInfo();
                ActionInfo[ADVERSREACT, UPDATED] = new DomainActionInfo();
                ActionInfo[ADVERSREACT, NOACTIV] = new DomainActionInfo();
                btnME.Tag = MEDICATIONS;
                ActionInfo[MEDICATIONS, REVIEWD] = new DomainActionInfo();
                ActionInfo[MEDICATIONS, UPDATED] = new DomainActionInfo();
                ActionInfo[MEDICATIONS, NOACTIV] = new DomainActionInfo();
                // With false, btn_Click enables only the "No Active" menu item until the server
                // reports active data.
                HasActiveData[PROBLEMLIST] = false;
                HasActiveData[ADVERSREACT] = false;
                HasActiveData[MEDICATIONS] = false;

                // event subscriptions - common name, session instance, callback
                VCInit.VCSession().EventSubscribe("CHARTREVIEW", this);
                // All subscribed types arrive at ICSS_SessionEvents.EventCallback. "CONTEXT"
                // matches none of its branches there, so it is ignored.
                VCInit.VCSession().EventSubscribe("SIGN", this);
                VCInit.VCSession().EventSubscribe("CONTEXT", this);
                VCInit.VCSession().EventSubscribe("REFRESH", this);

                // register with the VC and ESig Services
                ESig.RegisterGroup("Chart Review");  // register this group
                // ReadDomainActions has to run before RefreshButtons, because GetPAM maps the
                // server's action texts through DomainActions.
                ESig.RegisterType(ESIGTYPE, "Chart Review");  // register "Chart Review" as a signature type

                // read all actions from the actions file
                ReadDomainActions(out DomainActions);

                // Set the button state based on sign status
                RefreshButtons();
            }
            catch (Exception ex)
            {
                // A failure here leaves the control on screen with whatever state was set up
                // before the exception.
                MessageService.ErrorMessage(ex, "ChartReview Constructor Error");
            }
        }

        /// <summary>
        /// One pending or loaded action for a single domain. StatusSaved is false from the moment
        /// ProcessAction fills the slot until StoreEntry succeeds, and SetButtonState shows unsaved
        /// actions in brackets. An ESigID of 0 means no signature entry is recorded for the slot.
        /// </summary>
        public class DomainActionInfo
        {
            public DomainState State = DomainState.RsNotSet;
            public int ProviderIEN;
            public int PatientIEN;
            public string EventDT;
            public string VisitStr;
            public bool StatusSaved = true;
            public int VFileIEN;
            public int ESigID;
        }

        /// <summary>
        /// One action definition read from the server. Its index in DomainActions is the number the
        /// ESig service uses as the item id, which comes back in SIGN events.
        /// </summary>
        public class DomainAction
        {
            public string Text;
            public DomainState State;
            public DomainType Domain = DomainType.Unrecognized;
        }

        /// <summary>
        /// Values 0 to 2 also serve as the action index into ActionInfo. RsNotSet and RsNeedsReview
        /// are display states only.
        /// </summary>
        public enum DomainState
        {
            RsNotSet = -1, RsReviewed = 0, RsUpdated = 1, RsNoActive = 2, RsNeedsReview = 3
        }

        /// <summary>
        /// Values 0 to 2 line up with the PROBLEMLIST, ADVERSREACT and MEDICATIONS indexes.
        /// </summary>
        public enum DomainType
        {
            Unrecognized = -1, Problems = 0, Allergies = 1, Medications = 2
        }

        /// <summary>
        /// Indexed [domain, action]. Every slot is created in the constructor and is never
        /// replaced, only reset by InitState.
        /// </summary>
        public readonly DomainActionInfo[,] ActionInfo = new DomainActionInfo[3, 3];        // holds (up to) 3 pending actions per domain
        /// <summary>
        /// Replaced on each MouseEnter and button click, so the menu handlers act on the last button
        /// the pointer entered or the user clicked.
        /// </summary>
        public Button CurBtn = new Button();
        /// <summary>
        /// Per-domain flag from piece 4 of the review call. It decides which of the two menu items
        /// is enabled.
        /// </summary>
        public readonly bool[] HasActiveData = new bool[3];

        public readonly ESigService ESig = new ESigService();  // Electronic signature object
        /// <summary>
        /// The 20-element array is replaced in the constructor by one sized from the server's list
        /// plus one, with index 0 left unused.
        /// </summary>
        public readonly DomainAction[] DomainActions = new DomainAction[20];  // holds info describing each domain action

        /// <summary>
        /// Routes session events while the encounter is prepared. Any parse or lookup exception is
        /// reported with the event type and stub attached.
        /// </summary>
        void ICSS_SessionEvents.EventCallback(string eventType, string eventStub)
        {
            if (!VCInit.VCEncounter().Prepared) return; // if we're offline, ignore events

            try
            {
                if (eventType == "CHARTREVIEW")
                {
                    // Stub layout used here: piece 1 starts with the domain letter, piece 2 with
                    // the state letter, piece 3 is the visit and piece 6 flags the sign state; an
                    // empty piece throws and ends up in the catch.
                    char domain = MFunctions.Piece(eventStub, "^", 1)[0];
                    char state = MFunctions.Piece(eventStub, "^", 2)[0];
                    string visitStr = MFunctions.Piece(eventStub, "^", 3);
                    // A sixth piece of "1" queues the signature as canceling; any other value,
                    // including empty, queues it as signing.
                    bool isChecked = MFunctions.Piece(eventStub, "^", 6) != "1";
                    switch (domain)
                    {
                        case 'P':
                            ProcessAction(btnPL, PROBLEMLIST, state, visitStr, isChecked);
                            break;
                        case 'A':
                            ProcessAction(btnAR, ADVERSREACT, state, visitStr, isChecked);
                            break;
                        case 'M':
                            ProcessAction(btnME, MEDICATIONS, state, visitStr, isChecked);
                            break;
                    }
                    // Refreshes the active-data flag for the same domain letter after the action
                    // is processed.
                    GetActiveDataState(domain);
                }
                else if (eventType == "REFRESH")
                {
                    GetActiveDataState('P');
                    GetActiveDataState('A');
                    GetActiveDataState('M');
                }
                else if (eventType.Substring(0, 4) == "SIGN")
                {
                    int signStatus;
                    // Only a piece 3 equal to 1 is acted on; for any other or unparsable value the
                    // event is dropped.
                    if (!int.TryParse(eventStub.Piece(3, "^"), out signStatus) || signStatus != 1) return;

                    int index;
                    if (!int.TryParse(MFunctions.Piece(eventStub, "^", 1), out index)) return;
                    // Piece 1 is the DomainActions index that ProcessAction passed to ESig.Add as
                    // the item id; 0 and out-of-range values are dropped.
                    if (index < 1 || index >= DomainActions.Length) return;

                    DomainAction da = DomainActions[index];
                    if (da.Domain == DomainType.Unrecognized) return;

                    // The definition's domain and state pick the ActionInfo slot, so this works
                    // only for states 0 to 2. The signature entry is removed and the domain
                    // reloaded from the server only when the save call went out.
                    if (StoreEntry((int)da.Domain, (int)da.State))
                    {
                        ESig.Remove(ESIGTYPE, index.ToString());
                        GetPAM(da.Domain);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.AddData("eventType", eventType);
                ex.AddData("eventStub", eventStub);
                MessageService.ErrorMessage(ex, "Error Processing Session Event");
            }
        }

        void ICSS_SessionEvents.RPCCallback(int handle, string data)
        {
        }

        void ICSS_SessionEvents.RPCCallbackError(int handle, int errorCode, string errorText)
        {
        }

        public void Canceled()
        {
        }

        public void Committed()
        {
            // Clears every slot and reloads all three domains from the server.
            RefreshButtons();
        }

        /// <summary>
        /// Saves any updated action right away, since updated actions are never queued for
        /// signature, then resets and reloads the buttons. It always returns an empty string.
        /// </summary>
        public string Pending(bool silent)
        {
            if (!VCInit.VCEncounter().Prepared) return ""; // if we're offline, ignore events

            if (ActionInfo[PROBLEMLIST, UPDATED].State == DomainState.RsUpdated)
                StoreEntry(PROBLEMLIST, UPDATED);
            if (ActionInfo[ADVERSREACT, UPDATED].State == DomainState.RsUpdated)
                StoreEntry(ADVERSREACT, UPDATED);
            if (ActionInfo[MEDICATIONS, UPDATED].State == DomainState.RsUpdated)
                StoreEntry(MEDICATIONS, UPDATED);

            RefreshButtons();

            return "";
        }

        /// <summary>
        /// handles all remote procedure calls triggered by calls to Pending/EventCallback
        /// </summary>
        /// <returns>true if RPC was successfully called (and not necessarily the result of the RPC)</returns>
        private bool StoreEntry(int domain, int action)
        {
            // The last two parameter pieces are sent fixed as "0" and empty.
            var ord = "0";
            var dom = "";
            // Parameter layout: ESigID^VFileIEN^PatientIEN^VisitStr^EventDT^ProviderIEN^0^. For
            // example, a slot with ESigID 4, VFileIEN 0, PatientIEN 12 and ProviderIEN 7 gives
            // "4^0^12^visit^date^7^0^".
            string parms = ActionInfo[domain, action].ESigID + "^" + ActionInfo[domain, action].VFileIEN + "^" + ActionInfo[domain, action].PatientIEN +
                          "^" + ActionInfo[domain, action].VisitStr + "^" + ActionInfo[domain, action].EventDT + "^" +
                          ActionInfo[domain, action].ProviderIEN + "^" + ord + "^" + dom;

            // A cleared slot has ProviderIEN 0 and empty EventDT, so it is rejected here without a
            // server call.
            if ((ActionInfo[domain, action].PatientIEN.ToString() == "0" &&
                ActionInfo[domain, action].EventDT == "") ||
                ActionInfo[domain, action].ProviderIEN == 0) return false;

            string result = VCInit.CallRPCStr("BGOVUPD SET", new object[] { parms });
            // Any result starting with '-' is shown to the user and leaves StatusSaved false, so
            // the button keeps the action in brackets.
            if (result[0] == '-')  // negative values = failure (probably because offline)
            {
                MessageService.ErrorMessage(result, "BGOVUPD SET");
                return false;
            }

            ActionInfo[domain, action].StatusSaved = true;
            return true;
        }

        /// <summary>
        /// Update displayed toolbar based on local data.
        /// </summary>
        private void RefreshButtons()
        {
            // Passing RsNotSet clears all three slots of each domain and disables the button until
            // GetPAM repaints it.
            SetButtonState(btnPL, DomainState.RsNotSet);
            SetButtonState(btnAR, DomainState.RsNotSet);
            SetButtonState(btnME, DomainState.RsNotSet);

            // Requests all three domains in one call, using the same letters that the DomainType
            // overload sends one at a time.
            GetPAM("PAM");
        }


        /// <summary>
        /// fills an array of info related to the possible actions.
        /// Called when form is loaded.
        /// </summary>
        private void ReadDomainActions(out DomainAction[] domainActions)
        {
            // Each returned row is "type^text", where type is the index the definition is stored
            // at. The code assumes types run from 1 to the row count, because the array has
            // exactly that many slots after index 0.
            var values = new ArrayList(20);

            string parms = "PAM";
            VCInit.CallRPCList("BGOVUPD2 GETTYP", values, new object[] { parms });
            domainActions = new DomainAction[values.Count + 1];
            for (int i = 0; i < (domainActions.Length - 1); i++)
            {
                int type = Convert.ToInt16(MFunctions.Piece(values[i].ToString(), "^", 1));
                var da = new DomainAction();

                domainActions[type] = da;
                DomainAction tda = domainActions[type];

                tda.Text = MFunctions.Piece(values[i].ToString(), "^", 2);
                // The first match decides the state, so a "NO ACTIVE" text is never tested against
                // the suffixes.
                if (tda.Text.StartsWithI("NO ACTIVE"))
                {
                    tda.State = DomainState.RsNoActive;
                }
                else if (tda.Text.EndsWithI("NEED REVIEW"))
                {
                    tda.State = DomainState.RsNeedsReview;
                }
                else if (tda.Text.EndsWithI("REVIEWED"))
                {
                    tda.State = DomainState.RsReviewed;
                }
                else if (tda.Text.EndsWithI("UPDATED"))
                {
                    tda.State = DomainState.RsUpdated;
                }

                if (tda.State == DomainState.RsNoActive)
                {
                    // Drops the "NO ACTIVE " prefix, 10 characters, so "NO ACTIVE ALLERGIES"
                    // leaves "ALLERGIES" for the exact comparisons below.
                    string domain = tda.Text.Substring("NO ACTIVE ".Length);
                    if (domain == "PROBLEMS")
                        tda.Domain = DomainType.Problems;
                    else if (domain == "MEDICATIONS")
                        tda.Domain = DomainType.Medications;
                    else if (domain == "ALLERGIES")
                        tda.Domain = DomainType.Allergies;
                }
                else
                {
                    // Other texts are mapped by their list-name prefix; a text with none of these
                    // prefixes stays Unrecognized.
                    if (tda.Text.StartsWithI("PROBLEM LIST"))
                        tda.Domain = DomainType.Problems;
                    else if (tda.Text.StartsWithI("MEDICATION LIST"))
                        tda.Domain = DomainType.Medications;
                    else if (tda.Text.StartsWithI("ALLERGY LIST"))
                        tda.Domain = DomainType.Allergies;
                }

                // Unrecognized definitions stay in the array; the SIGN branch ignores them.
                if (tda.Domain == DomainType.Unrecognized)
                    LogService.Debug("Unrecognized action domain: no mapping for definition '" + tda.Text + "'", null);
            }
        }

        /// <summary>
        /// Event handler: any action clicked on
        /// (sets the value of the selected domain in the array!)
        /// </summary>
        private void Action_Click(object sender, EventArgs e)
        {
            // Converting the Tag works whether it holds the designer's string or the int set in
            // the constructor.
            int type = Convert.ToInt16(CurBtn.Tag);
            // Only the first letter of the menu text is used: "Reviewed" gives 'R' and every "No
            // Active ..." text gives 'N'. The menu has no item for 'U', so updated actions come
            // only from CHARTREVIEW events.
            char state = ((ToolStripMenuItem)sender).Text[0];

            // Member function used by l-click events on each button (reviewed, no active, and updated).
            ProcessAction(CurBtn, type, state, VCInit.VCEncounter().VisitStr, true);
            // Marking a domain as having no active entries also records and queues it as reviewed.
            if (state == 'N')
            {
                ProcessAction(CurBtn, type, 'R', VCInit.VCEncounter().VisitStr, true);
            }
        }

        /// <summary>
        /// Fills the slot for the given state with the encounter's provider, the current time and
        /// the patient, and marks it unsaved. Reviewed and no-active actions are queued with the
        /// ESig service, while updated ones only get their ESigID for StoreEntry.
        /// </summary>
        private void ProcessAction(Button btn, int type, char state, string visitStr, bool isChecked)
        {
            // Stays -1 only when type matches none of the domain cases, which also leaves the
            // button untouched.
            int esigID = -1;
            int action = -1;
            try
            {
                // if no active data then save the "No Active" action only
                // don't save any other actions when there is No Active data
                if (state == 'N')
                {
                    // The no-active path fills only the NOACTIV slot and returns before the
                    // reviewed and updated code below runs.
                    ActionInfo[type, NOACTIV].State = DomainState.RsNoActive;
                    ActionInfo[type, NOACTIV].ProviderIEN = VCInit.VCEncounter().Provider;
                    // visitStr only decides whether the visit is set at all. The stored value
                    // always comes from the current encounter.
                    if (visitStr != "") ActionInfo[type, NOACTIV].VisitStr = VCInit.VCEncounter().VisitStr;
                    ActionInfo[type, NOACTIV].EventDT = DateFunctions.DateToFMDateStr(DateTime.Now);
                    ActionInfo[type, NOACTIV].StatusSaved = false;
                    ActionInfo[type, NOACTIV].PatientIEN = VCInit.VCPatient().Handle;

                    // Drops any earlier queued entry for this slot before adding the new one, so
                    // repeated clicks do not stack entries.
                    if (ActionInfo[type, NOACTIV].ESigID != 0)
                        ESig.Remove(ESIGTYPE, (ActionInfo[type, NOACTIV].ESigID.ToString()));

                    switch (type)
                    {
                        case PROBLEMLIST:
                            // FindActionIndex returns 0 when no definition matches, and that 0 is
                            // still added and stored as the ESigID.
                            esigID = FindActionIndex("NO ACTIVE PROBLEMS");
                            ESig.Add(ESIGTYPE, esigID.ToString(), "No Active Problems", "",
                                     isChecked ? TxSignState.TX_SIGN_SIGNING : TxSignState.TX_SIGN_CANCELING);
                            break;
                        case ADVERSREACT:
                            esigID = FindActionIndex("NO ACTIVE ALLERGIES");
                            ESig.Add(ESIGTYPE, esigID.ToString(), "No Active Adverse Reactions", "",
                                     isChecked ? TxSignState.TX_SIGN_SIGNING : TxSignState.TX_SIGN_CANCELING);
                            break;
                        case MEDICATIONS:
                            esigID = FindActionIndex("NO ACTIVE MEDICATIONS");
                            ESig.Add(ESIGTYPE, esigID.ToString(), "No Active Medications", "",
                                     isChecked ? TxSignState.TX_SIGN_SIGNING : TxSignState.TX_SIGN_CANCELING);
                            break;
                    }

                    if (esigID != -1)
                    {
                        ActionInfo[type, NOACTIV].ESigID = esigID;
                        SetButtonState(btn, DomainState.RsNoActive);
                    }
                    return;
                }


                // Any state letter other than 'R', 'U' or 'N' leaves action at -1; the next array
                // access then throws and ends up in the catch.
                if (state == 'R')
                {
                    action = REVIEWD;
                    ActionInfo[type, action].State = DomainState.RsReviewed;
                }
                else if (state == 'U')
                {
                    action = UPDATED;
                    ActionInfo[type, action].State = DomainState.RsUpdated;
                }

                ActionInfo[type, action].ProviderIEN = VCInit.VCEncounter().Provider;
                if (visitStr != "") ActionInfo[type, action].VisitStr = VCInit.VCEncounter().VisitStr;
                ActionInfo[type, action].EventDT = DateFunctions.DateToFMDateStr(DateTime.Now);
                ActionInfo[type, action].StatusSaved = false;
                ActionInfo[type, action].PatientIEN = VCInit.VCPatient().Handle;

                // Only reviewed actions replace an earlier queued entry; updated ones were never
                // added to the ESig service.
                if (state == 'R' && ActionInfo[type, action].ESigID != 0)
                    ESig.Remove(ESIGTYPE, (ActionInfo[type, action].ESigID.ToString()));

                switch (type)
                {
                    case PROBLEMLIST:
                        if (state == 'R')
                        {
                            esigID = FindActionIndex("PROBLEM LIST REVIEWED");
                            ESig.Add(ESIGTYPE, esigID.ToString(), "Problem List - Reviewed", "",
                                     isChecked ? TxSignState.TX_SIGN_SIGNING : TxSignState.TX_SIGN_CANCELING);
                        }
                        else if (state == 'U')
                        {
                            // No signature entry is added here; Pending later saves this slot
                            // directly with StoreEntry.
                            esigID = FindActionIndex("PROBLEM LIST UPDATED");
                        }
                        break;
                    case ADVERSREACT:
                        if (state == 'R')
                        {
                            esigID = FindActionIndex("ALLERGY LIST REVIEWED");
                            ESig.Add(ESIGTYPE, esigID.ToString(), "Adverse Reactions - Reviewed", "",
                                     isChecked ? TxSignState.TX_SIGN_SIGNING : TxSignState.TX_SIGN_CANCELING);
                        }
                        else if (state == 'U')
                        {
                            esigID = FindActionIndex("ALLERGY LIST UPDATED");
                        }
                        break;
                    case MEDICATIONS:
                        if (state == 'R')
                        {
                            esigID = FindActionIndex("MEDICATION LIST REVIEWED");
                            ESig.Add(ESIGTYPE, esigID.ToString(), "Medications - Reviewed", "",
                                     isChecked ? TxSignState.TX_SIGN_SIGNING : TxSignState.TX_SIGN_CANCELING);
                        }
                        else if (state == 'U')
                        {
                            esigID = FindActionIndex("MEDICATION LIST UPDATED");
                        }
                        break;
                }

                if (esigID != -1)
                {
                    ActionInfo[type, action].ESigID = esigID;
                    // Passes the slot's own state so SetButtonState marks that slot and redraws
                    // the button text.
                    SetButtonState(btn, ActionInfo[type, action].State);
                }
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "ProcessAction Error");
            }
        }

        /// <summary>
        /// Update the button events and text indicators based on data.
        /// </summary>
        private void SetButtonState(Button btn, DomainState state)
        {
            var type = (int)btn.Tag;
            string stateStr = "";
            string sStateStr = "";
            try
            {
                // call from RefreshButtons
                switch (state)
                {
                    case DomainState.RsNotSet:
                        InitState(type, REVIEWD);
                        InitState(type, UPDATED);
                        InitState(type, NOACTIV);

                        btn.BackColor = Color.Transparent;
                        // The button stays disabled until a later call with a real state
                        // re-enables it.
                        btn.Enabled = false;
                        toolTip2.SetToolTip(btn, "");
                        btn.Text = "";
                        return;

                    case DomainState.RsNeedsReview:
                        ActionInfo[type, REVIEWD].State = DomainState.RsNeedsReview;
                        ActionInfo[type, UPDATED].State = DomainState.RsNeedsReview;
                        ActionInfo[type, NOACTIV].State = DomainState.RsNeedsReview;

                        btn.Text = "Needs Rvw";
                        btn.BackColor = Color.Yellow;
                        // The button is clickable only while the encounter is prepared, matching
                        // the offline checks elsewhere.
                        btn.Enabled = VCInit.VCEncounter().Prepared;
                        toolTip2.SetToolTip(btn, "Needs Review");
                        return;

                    case DomainState.RsReviewed:
                        ActionInfo[type, REVIEWD].State = DomainState.RsReviewed;
                        break;

                    case DomainState.RsUpdated:
                        ActionInfo[type, UPDATED].State = DomainState.RsUpdated;
                        break;

                    case DomainState.RsNoActive:
                        ActionInfo[type, NOACTIV].State = DomainState.RsNoActive;
                        break;
                }

                // Set the visible button state
                btn.BackColor = Color.Lime;
                // Green marks that at least one action exists for the domain, saved or not.
                btn.Enabled = VCInit.VCEncounter().Prepared;
                btn.Text = "";
                toolTip2.SetToolTip(btn, "");

                if (ActionInfo[type, REVIEWD].State == DomainState.RsNotSet || ActionInfo[type, REVIEWD].State == DomainState.RsNeedsReview)
                    stateStr += " ";
                else if (ActionInfo[type, REVIEWD].StatusSaved)
                    stateStr += "R";
                else
                    sStateStr += "R";

                if (ActionInfo[type, UPDATED].State == DomainState.RsNotSet || ActionInfo[type, UPDATED].State == DomainState.RsNeedsReview)
                    stateStr += " ";
                else if (ActionInfo[type, UPDATED].StatusSaved)
                    stateStr += "U";
                else
                    sStateStr += "U";

                if (ActionInfo[type, NOACTIV].State == DomainState.RsNotSet || ActionInfo[type, NOACTIV].State == DomainState.RsNeedsReview)
                    stateStr += " ";
                else if (ActionInfo[type, NOACTIV].StatusSaved)
                    stateStr += "N";
                else
                    sStateStr += "N";

                btn.Text = stateStr + "   " + ((sStateStr.Length > 0) ? ("[" + sStateStr + "]") : "");
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "SetButtonState Error");
            }
        }

        /// <summary>
        /// Clear the data record when the review state is unknown
        /// </summary>
        private void InitState(int type, int action)
        {
            ActionInfo[type, action].State = DomainState.RsNotSet;
            ActionInfo[type, action].ProviderIEN = 0;
            ActionInfo[type, action].EventDT = "";
            ActionInfo[type, action].VisitStr = "";
            ActionInfo[type, action].VFileIEN = 0;
            ActionInfo[type, action].StatusSaved = true;
            ActionInfo[type, action].ESigID = 0;
        }

        /// <summary>
        /// Update the review state of a few or all domains
        /// </summary>
        private void GetPAM(DomainType domain)
        {
            if (domain == DomainType.Problems)
                GetPAM("P");
            else if (domain == DomainType.Allergies)
                GetPAM("A");
            else if (domain == DomainType.Medications)
                GetPAM("M");
        }


        /// <summary>
        /// Get the review states
        /// </summary>
        public void GetPAM(string domains)
        {
            // Each row is "domain^vfile^actionText^activeFlag". A first piece of "-1" stops
            // processing, and any other unknown first piece is reported and skipped.
            var values = new ArrayList(10);

            if (!VCInit.VCEncounter().Prepared) return;
            try
            {
                string parms = VCInit.VCEncounter().VisitStr + "^" + VCInit.VCUser().Handle + "^" + domains + "^" + VCInit.VCPatient().Handle;
                VCInit.CallRPCList("BGOVUPD2 REVIEW", values, new object[] { parms });
                foreach (object value in values)
                {
                    string result = MFunctions.Piece(value.ToString(), "^", 1);
                    if (result == "-1")
                    {
                        break;
                    }

                    int vFileIEN = Convert.ToInt32(MFunctions.Piece(value.ToString(), "^", 2));
                    // The action text maps to a state through the definitions read at load. The
                    // state is then used as the action index, so the row's VFileIEN lands in the
                    // slot that StoreEntry will send.
                    DomainState state = FindActionState(MFunctions.Piece(value.ToString(), "^", 3));
                    bool hasActiveData = MFunctions.Piece(value.ToString(), "^", 4) == "1";
                    switch (result)
                    {
                        case "P":
                            // RsNeedsReview is 3 and has no slot, so it only changes the display.
                            if (state != DomainState.RsNeedsReview)
                            {
                                ActionInfo[PROBLEMLIST, (int)state].VFileIEN = vFileIEN;
                            }
                            HasActiveData[PROBLEMLIST] = hasActiveData;
                            SetButtonState(btnPL, state);
                            break;
                        case "A":
                            if (state != DomainState.RsNeedsReview)
                            {
                                ActionInfo[ADVERSREACT, (int)state].VFileIEN = vFileIEN;
                            }
                            HasActiveData[ADVERSREACT] = hasActiveData;
                            SetButtonState(btnAR, state);
                            break;
                        case "M":
                            if (state != DomainState.RsNeedsReview)
                            {
                                ActionInfo[MEDICATIONS, (int)state].VFileIEN = vFileIEN;
                            }
                            HasActiveData[MEDICATIONS] = hasActiveData;
                            SetButtonState(btnME, state);
                            break;
                        default:
                            MessageService.ErrorMessage("Error(" + domains + " ): " + value, "GetPAM");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "GetPAM");
            }
        }

        /// <summary>
        /// Sends the same review call as GetPAM but reads only the active-data flag, leaving slots
        /// and buttons unchanged.
        /// </summary>
        public void GetActiveDataState(char domains)
        {
            var values = new ArrayList(10);

            if (!VCInit.VCEncounter().Prepared) return;
            try
            {
                string parms = VCInit.VCEncounter().VisitStr + "^" + VCInit.VCUser().Handle.ToString() + "^" +
                               domains + "^" + VCInit.VCPatient().Handle;
                VCInit.CallRPCList("BGOVUPD2 REVIEW", values, new object[] { parms });
                foreach (object value in values)
                {
                    string result = MFunctions.Piece(value.ToString(), "^", 1);
                    if (result == "-1")
                    {
                        break;
                    }

                    bool hasActiveData = MFunctions.Piece(value.ToString(), "^", 4) == "1";
                    switch (result)
                    {
                        case "P":
                            HasActiveData[PROBLEMLIST] = hasActiveData;
                            break;
                        case "A":
                            HasActiveData[ADVERSREACT] = hasActiveData;
                            break;
                        case "M":
                            HasActiveData[MEDICATIONS] = hasActiveData;
                            break;
                        default:
                            MessageService.ErrorMessage("Error(" + domains + " ): " + value, "GetButtonStatus");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageService.ErrorMessage(ex, "GetButtonStatus");
            }
        }

        /// <summary>
        /// find the index for an esig type
        /// </summary>
        private int FindActionIndex(string action)
        {
            // This is a substring match starting at index 1, and the first definition containing
            // the text wins. When nothing matches, it reports an error and returns 0.
            for (int i = 1; i <= DomainActions.GetUpperBound(0); i++)
            {
                if (DomainActions[i].Text.Contains(action))
                {
                    return i;
                }
            }
            MessageService.ErrorMessage("Action: " + action + " not found", "FindActionIndex");
            return 0;
        }

        /// <summary>
        /// return a state for a given action
        /// </summary>
        private DomainState FindActionState(string action)
        {
            // This is an exact text match. The three need-review texts are accepted even without a
            // definition, and anything else is reported and returns RsNotSet.
            for (int i = 1; i <= DomainActions.GetUpperBound(0); i++)
            {
                if (DomainActions[i].Text == action) return DomainActions[i].State;
            }

            if (action == "PROBLEMS NEED REVIEW" || action == "ALLERGIES NEED REVIEW" || action == "MEDICATIONS NEED REVIEW")
                return DomainState.RsNeedsReview;

            MessageService.ErrorMessage("Action: " + action + " not found", "FindActionState");
            return DomainState.RsNotSet;
        }

        private void Button_MouseEnter(object sender, EventArgs e)
        {
            // Action_Click reads this button rather than the event sender's Tag.
            CurBtn = (Button)sender;  // keep a reference to the current window (control)
        }

        /// <summary>
        /// Event Handler: Domain button (hover) clicked.  Update the menu to dis/enable "no active" entry
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            // Item 0 is "Reviewed" and item 1 the no-active entry. Their enabled states are
            // opposite, decided by whether the domain has active data.
            CurBtn = (Button)sender;
            var type = (int)CurBtn.Tag;
            if (type == PROBLEMLIST) popupMenu.Items[1].Text = @"No Active Problems";
            if (type == ADVERSREACT) popupMenu.Items[1].Text = @"No Active Allergies";
            if (type == MEDICATIONS) popupMenu.Items[1].Text = @"No Active Medications";

            popupMenu.Items[0].Enabled = HasActiveData[type];
            popupMenu.Items[1].Enabled = !HasActiveData[type];
            // Opens the menu just below the clicked button.
            popupMenu.Show((Button)sender, 0, ((Button)sender).Height);
        }

        private void ID_MouseHover(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(ID, ProductName + " " + ProductVersion);
        }

        private void ChartReview_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(this, HelpFile);
        }

        #region initializer

        /// <summary>
        /// Both items share Action_Click, which tells them apart by the first letter of their text.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip popupMenu;
        private System.Windows.Forms.ToolStripMenuItem NoActive;
        private System.Windows.Forms.Panel pnl;
        private System.Windows.Forms.Button btnME;
        private System.Windows.Forms.Label lblPL;
        private System.Windows.Forms.Label lblME;
        private System.Windows.Forms.Button btnAR;
        private System.Windows.Forms.Label lblAR;
        public System.Windows.Forms.Button btnPL;
        private System.Windows.Forms.ToolStripMenuItem Reviewed;
        private System.Windows.Forms.Label ID;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.ToolTip toolTip1;
        public System.Windows.Forms.HelpProvider helpProvider1;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // VCInit.ReleaseAll runs on every Dispose call, whether or not disposing is true.
                components?.Dispose();
            }
            VCInit.ReleaseAll();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.popupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.Reviewed = new System.Windows.Forms.ToolStripMenuItem();
            this.NoActive = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnl = new System.Windows.Forms.Panel();
            this.ID = new System.Windows.Forms.Label();
            this.btnME = new System.Windows.Forms.Button();
            this.lblPL = new System.Windows.Forms.Label();
            this.lblME = new System.Windows.Forms.Label();
            this.btnAR = new System.Windows.Forms.Button();
            this.lblAR = new System.Windows.Forms.Label();
            this.btnPL = new System.Windows.Forms.Button();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.popupMenu.SuspendLayout();
            this.pnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // popupMenu
            // 
            this.popupMenu.AllowMerge = false;
            this.popupMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Reviewed,
            this.NoActive});
            this.popupMenu.Name = "popupMenu";
            this.popupMenu.ShowImageMargin = false;
            this.popupMenu.ShowItemToolTips = false;
            this.popupMenu.Size = new System.Drawing.Size(108, 48);
            // 
            // Reviewed
            // 
            this.Reviewed.Name = "Reviewed";
            this.Reviewed.Size = new System.Drawing.Size(107, 22);
            this.Reviewed.Tag = "0";
            this.Reviewed.Text = "Reviewed";
            this.Reviewed.Click += new System.EventHandler(this.Action_Click);
            // 
            // NoActive
            // 
            this.NoActive.Name = "NoActive";
            this.NoActive.Size = new System.Drawing.Size(107, 22);
            this.NoActive.Tag = "2";
            this.NoActive.Text = "No Active";
            this.NoActive.Click += new System.EventHandler(this.Action_Click);
            // 
            // pnl
            // 
            this.pnl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl.BackColor = System.Drawing.SystemColors.Control;
            this.pnl.Controls.Add(this.ID);
            this.pnl.Controls.Add(this.btnME);
            this.pnl.Controls.Add(this.lblPL);
            this.pnl.Controls.Add(this.lblME);
            this.pnl.Controls.Add(this.btnAR);
            this.pnl.Controls.Add(this.lblAR);
            this.pnl.Controls.Add(this.btnPL);
            this.pnl.Location = new System.Drawing.Point(0, 0);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(250, 50);
            this.pnl.TabIndex = 39;
            // 
            // ID
            // 
            this.ID.AutoSize = true;
            this.ID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ID.Location = new System.Drawing.Point(0, 0);
            this.ID.Name = "ID";
            this.ID.Size = new System.Drawing.Size(11, 13);
            this.ID.TabIndex = 45;
            this.ID.Text = "*";
            this.ID.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ID.MouseHover += new System.EventHandler(this.ID_MouseHover);
            // 
            // btnME
            // 
            this.btnME.BackColor = System.Drawing.SystemColors.Control;
            this.btnME.Location = new System.Drawing.Point(158, 15);
            this.btnME.Name = "btnME";
            this.btnME.Size = new System.Drawing.Size(72, 22);
            this.btnME.TabIndex = 2;
            this.btnME.Tag = "2";
            this.btnME.UseVisualStyleBackColor = false;
            this.btnME.Click += new System.EventHandler(this.btn_Click);
            this.btnME.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            // 
            // lblPL
            // 
            this.lblPL.BackColor = System.Drawing.SystemColors.Control;
            this.lblPL.Location = new System.Drawing.Point(13, 1);
            this.lblPL.Name = "lblPL";
            this.lblPL.Size = new System.Drawing.Size(71, 12);
            this.lblPL.TabIndex = 42;
            this.lblPL.Text = "Problem List";
            this.lblPL.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblME
            // 
            this.lblME.BackColor = System.Drawing.SystemColors.Control;
            this.lblME.Location = new System.Drawing.Point(159, 1);
            this.lblME.Name = "lblME";
            this.lblME.Size = new System.Drawing.Size(71, 12);
            this.lblME.TabIndex = 43;
            this.lblME.Text = "Medications";
            this.lblME.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnAR
            // 
            this.btnAR.BackColor = System.Drawing.SystemColors.Control;
            this.btnAR.Location = new System.Drawing.Point(85, 15);
            this.btnAR.Name = "btnAR";
            this.btnAR.Size = new System.Drawing.Size(72, 22);
            this.btnAR.TabIndex = 1;
            this.btnAR.Tag = "1";
            this.btnAR.UseVisualStyleBackColor = false;
            this.btnAR.Click += new System.EventHandler(this.btn_Click);
            this.btnAR.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            // 
            // lblAR
            // 
            this.lblAR.BackColor = System.Drawing.SystemColors.Control;
            this.lblAR.Location = new System.Drawing.Point(86, 1);
            this.lblAR.Name = "lblAR";
            this.lblAR.Size = new System.Drawing.Size(71, 12);
            this.lblAR.TabIndex = 41;
            this.lblAR.Text = "Advs React";
            this.lblAR.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnPL
            // 
            this.btnPL.BackColor = System.Drawing.SystemColors.Control;
            this.btnPL.Location = new System.Drawing.Point(12, 15);
            this.btnPL.Name = "btnPL";
            this.btnPL.Size = new System.Drawing.Size(72, 22);
            this.btnPL.TabIndex = 0;
            this.btnPL.Tag = "0";
            this.btnPL.UseVisualStyleBackColor = false;
            this.btnPL.Click += new System.EventHandler(this.btn_Click);
            this.btnPL.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            // 
            // ChartReview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnl);
            this.Name = "ChartReview";
            this.Size = new System.Drawing.Size(250, 50);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ChartReview_HelpRequested);
            this.popupMenu.ResumeLayout(false);
            this.pnl.ResumeLayout(false);
            this.pnl.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
