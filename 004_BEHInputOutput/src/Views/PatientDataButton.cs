/*
 * Toolbar button created through COM that opens the patient data popup. It subscribes to REFRESH
 * session events when constructed, and enables itself only while a patient is selected. It checks
 * this on load and on each patient commit.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RENSAVIO.ActiveForms;
using RENSAVIO.Common;
using RENSAVIO.Common.VueCentric;

using CIA_CSS;
using CSS_Encounter;
using CSS_Patient;
using CSS_User;
using Telerik.WinControls;

namespace BEHInputOutput.Views
{
    /// <summary>
    /// The fixed Guid and ProgId are the COM identity used to create the button.
    /// </summary>
    [Guid("D05CFE74-A431-40C7-AAAD-6F76CA11251B")]
    [ComVisible(true)]
    [ProgId("BEHInputOutput.Button")]
    public class PatientDataButton : TvcButton, ICSS_PatientEvents, ICSS_SessionEvents
    {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public PatientDataButton()
        {
            InitializeComponent();

            HelpFile = "BEHInputOutput.chm";

            Context.Session.EventSubscribe("REFRESH", this);
        }

        #region Member Functions

        /// <summary>
        /// Returning an empty string never holds up a patient change.
        /// </summary>
        public string Pending(bool Silent)
        {
            return "";
        }

        public void Committed()
        {
            // A handle of 0 or less means no patient, so the button is disabled.
            Button.Enabled = Context.Patient.Handle > 0;
        }

        public void Canceled()
        {
        }

        public void RPCCallback(int Handle, string Data)
        {
        }

        public void RPCCallbackError(int Handle, int ErrorCode, string ErrorText)
        {
        }

        public void EventCallback(string EventType, string EventStub)
        {
        }

        #endregion

        #region Member Events

        private void IOButton_Load(object sender, EventArgs e)
        {
            // Applies the patient check so the button starts in the right state.
            Committed();
        }

        private void Button_Click(object sender, EventArgs e)
        {
            PatientDataPopup f = new PatientDataPopup();
            f.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Runs on every dispose, whatever the value of disposing.
            VCInit.ReleaseAll();
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Button
            // 
            this.Button.Size = new System.Drawing.Size(800, 450);
            this.Button.Click += new System.EventHandler(this.Button_Click);
            // 
            // PatientDataButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "IOButton";
            this.Size = new System.Drawing.Size(800, 450);
            this.Load += new System.EventHandler(this.IOButton_Load);
            this.ResumeLayout(false);

        }
    }
}
