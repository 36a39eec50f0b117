/*
 * Hosts PatientData as a borderless child filling a COM-created form and passes host events to it.
 * A REFRESH event repopulates the grid unless data entry is in progress, and the per-patient event
 * BEHOIO.<handle> updates the grid. The patient subscription is swapped on each patient commit,
 * and encounter commits update the grid when a patient is set.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RENSAVIO.ActiveForms;
using RENSAVIO.Common;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;

using CIA_CSS;
using CSS_Encounter;
using CSS_Patient;
using CSS_User;
using Telerik.WinControls;
using RENSAVIO.Common.Extensions;

namespace BEHInputOutput.Views
{
    [Guid("B7161A4F-F634-4B2B-99A6-9BE347AB4341")]
    [ComVisible(true)]
    [ProgId("BEHInputOutput.Form")]
    public class PatientDataContainer : TvcBaseForm, ICSS_SessionEvents, ICSS_PatientEvents, ICSS_EncounterEvents
    {
        #region Member Variables

        /// <summary>
        /// The single embedded data form that every event handler forwards to.
        /// </summary>
        private PatientData pd;
        /// <summary>
        /// Name of the current per-patient event; it stays empty until the first patient commit.
        /// </summary>
        private string subscription = string.Empty;
        private IContainer components = null;

        #endregion

        #region Constructor/Destructor

        public PatientDataContainer()
        {
            InitializeComponent();

            HelpFile = "BEHInputOutput.chm";

            try
            {
                //Create the one and only data form
                pd = new PatientData { TopLevel = false };
                // The form must have TopLevel set to false before it can be added as a child
                // control.
                Controls.Add(pd);
                pd.FormBorderStyle = FormBorderStyle.None; // if the MDIChild formborder isnt NONE it causes errors
                pd.Dock = DockStyle.Fill; // fill the MDIchild view with the content of the MDI     
                pd.Show();

                //Always refresh after a save
                Context.Session.EventSubscribe("REFRESH", this);
            }
            catch (Exception exc)
            {
                MessageService.ErrorMessage(exc, "Patient Input/Output form constructor exception");
            }
        }

        #endregion

        #region ICSS Stuff

        public void RPCCallback(int Handle, string Data)
        {
        }

        public void RPCCallbackError(int Handle, int ErrorCode, string ErrorText)
        {
        }

        public void EventCallback(string EventType, string EventStub)
        {
            if (EventType == "REFRESH")
            {
                // Skipping the repopulate while editing keeps a server refresh from wiping
                // in-progress input.
                if (!pd.isEditing())
                    pd.PopulateGrid(true);
            }
            else if (EventType == "BEHOIO." + Context.Patient.Handle)
            {
                pd.UpdateGrid();
            }
        }

        string ICSS_PatientEvents.Pending(bool Silent)
        {
            // Returns a message while the form is editing, otherwise an empty string.
            return !pd.isEditing() ? "" : "Patient Input/Output is in data entry mode";
        }

        void ICSS_PatientEvents.Committed()
        {
            //Do event subscriptions
            string newSub = "BEHOIO." + Context.Patient.Handle;
            // Example: moving from patient 12 to 34 drops BEHOIO.12 and subscribes to BEHOIO.34,
            // and committing 34 again changes nothing. Handle 0 drops the old subscription and
            // subscribes to nothing.
            if (!newSub.Equals(subscription))
            {
                if (!subscription.IsNullOrWhiteSpace())
                    Context.Session.EventUnsubscribe(subscription, this);

                subscription = newSub;

                if (Context.Patient.Handle > 0)
                    Context.Session.EventSubscribe(subscription, this);
            }
            // Runs on every commit, even when the subscription is unchanged.
            pd.setPatient(Context.Patient.Handle);
        }

        void ICSS_PatientEvents.Canceled()
        {
        }

        string ICSS_EncounterEvents.Pending(bool Silent)
        {
            return string.Empty;
        }

        void ICSS_EncounterEvents.Committed()
        {
            // With no patient selected, an encounter change leaves the grid as it is.
            if (Context.Patient.Handle > 0)
                pd.UpdateGridForEncounter();
        }

        void ICSS_EncounterEvents.Canceled()
        {
        }

        #endregion

        #region IDispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "IOContainer";
        }
        #endregion
    }
}
