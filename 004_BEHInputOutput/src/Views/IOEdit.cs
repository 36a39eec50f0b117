/*
 * Shows a modal WinForms dialog that edits the capture time and volume of one input/output record
 * and sends the result to the server. Execute builds the form, gives it the record and shows it.
 * IOEdit_Load copies the record into the controls and only then clears isLoading. The change
 * handlers therefore mark the form modified only for edits made after loading. Saving builds one
 * delimited string from the record and the control values and sends it by RPC. Closing with
 * unsaved changes asks for confirmation first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BEHInputOutput.Helpers;
using RENSAVIO.Common;
using RENSAVIO.Common.Collections;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common.VueCentric.Vista;
using static RENSAVIO.Common.DateFunctions;
using static RENSAVIO.Common.MFunctions;
using VueCentric = RENSAVIO.Common.VueCentric;

namespace BEHInputOutput.Views
{
    /// <summary>
    /// WinForms display to edit requests
    /// </summary>
    public partial class IOEdit : Form
    {
        /// <summary>
        /// The record being edited. Execute sets it before ShowDialog, and IOEdit_Load reads it
        /// without a null check, so it must be set before the form loads.
        /// </summary>
        private BEHInputOutput.DataModels.PatientIO record;
        private bool modified = false;
        /// <summary>
        /// Stays true until IOEdit_Load has filled the controls. The ValueChanged events raised by
        /// the constructor and by Load therefore leave ValueModified untouched.
        /// </summary>
        private bool isLoading = true;

        public IOEdit()
        {
            InitializeComponent();
            // Replaces the designer's 12-hour format with a 24-hour one, so a 2:05 PM capture
            // shows as 09/22/2021 14:05.
            dtpCaptureDate.DateTimePickerElement.ShowTimePicker = true;
            dtpCaptureDate.Format = DateTimePickerFormat.Custom;
            dtpCaptureDate.CustomFormat = "MM/dd/yyyy HH:mm";
            (dtpCaptureDate.DateTimePickerElement.CurrentBehavior as Telerik.WinControls.UI.RadDateTimePickerCalendar).DropDownMinSize = new Size(330, 300);

            // Fixes the picker's culture to en-US whatever the user's regional settings are.
            dtpCaptureDate.Culture = new System.Globalization.CultureInfo("en-US");
            // A placeholder of the current FileMan time; IOEdit_Load replaces it with the record's
            // capture date.
            dtpCaptureDate.Value = DateFunctions.FMDateToDate(VueCentric.Context.FMNow);
        }

        /// <summary>
        /// Execute the form using the received string
        /// </summary>
        /// <param name="itm"></param>
        /// <returns></returns>
        public static bool Execute(BEHInputOutput.DataModels.PatientIO itm)
        {
            using (IOEdit f = new IOEdit())
            {
                // A null record shows no dialog and returns false. Otherwise the result is true only
                // when the dialog closed with OK, which the designer assigns to btnOk.
                if (itm != null)
                {
                    f.record = itm;
                    f.ShowDialog();
                }

                if (itm == null)
                {
                    return false;
                }

                return (f.DialogResult == DialogResult.OK);
            }
        }

        /// <summary>
        /// Flag to indicate that data has been modified since last save to server
        /// </summary>
        public bool ValueModified
        {
            get { return modified; }
            // The setter is ignored while loading. Any accepted set enables Save, and the Cancel
            // button reads Cancel for true and Close for false.
            set { if (!isLoading) { modified = value; btnOk.Enabled = true; btnCancel.Text = (value ? "Cancel" : "Close"); } }
        }

        #region Event Handlers
        /// <summary>
        /// Event handler to Load the form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IOEdit_Load(object sender, EventArgs e)
        {
            Text = record.Type.GetDescription();
            // This raises dtpCaptureDate_ValueChanged, but isLoading is still true, so the form
            // stays unmodified.
            dtpCaptureDate.Value = record.CaptureDate;
            edMethod.Text = record.MethodTypeName;
            udVolume.Value = (decimal)record.VolumeML;
            // Must come last, after every control has been filled.
            isLoading = false;
        }

        /// <summary>
        /// Event Handler to Modify flag indicating that the data has been modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void udVolume_ValueChanged(object sender, EventArgs e)
        {
            ValueModified = true;
        }

        /// <summary>
        /// Event Handler to Modify flag indicating that the data has been modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dtpCaptureDate_ValueChanged(object sender, EventArgs e)
        {
            ValueModified = true;
        }

        /// <summary>
        /// Event Handler to an update the IO data in VistA
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The second RPC argument joins the patient handle, location IEN, capture date as a
            // FileMan string and the type part with U. The type part is the first colon piece of
            // RawData's second U piece: if that piece is "12:3", it sends "12". The last piece is
            // methodIEN:volume:comment.
            RpcClient.CallString("BEHOGMY EDIT", record.IEN, VueCentric.Context.Patient.Handle.ToString() + U + record.LocationIEN.ToString() + U + dtpCaptureDate.Value.DateToFMDateStr() + U + record.RawData.Piece(U, 2).Piece(":", 1) + U + record.MethodTypeIEN + ":" + udVolume.Value.ToString() + ":" + record.Comment);
            VueCentric.Context.SetStatus("Input/Output Values updated...");
        }
        #endregion

        /// <summary>
        /// Event Handler to Modify flag indicating that the data has been modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void udVolume_TextChanged(object sender, EventArgs e)
        {
            ValueModified = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer gives this button DialogResult.Cancel. Setting None keeps the dialog
            // open when the user declines to discard the changes.
            if (ValueModified && !Utility.Confirm("There is unsaved data which will be lost. Continue?"))
            {
                this.DialogResult = DialogResult.None;
            }
        }
    }
}
