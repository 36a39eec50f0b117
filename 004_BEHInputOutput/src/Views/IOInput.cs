/*
 * Collects intake, IV intake or output volumes for the current patient and encounter and sends
 * them to the server in one call. Choosing a type radio button shows that type's group box and
 * clears every entry through UpdateControls and Inits. Each spin editor change updates the
 * unsaved-changes flag and the status-bar total. On save, BuildArrayAndStore reads the group for
 * the checked radio button and packs every positive volume, with its matching comment, into one
 * string for the BEHOGMY SAVEIO call. It then clears the form so more entries can be made. The
 * isLoading and isEditing flags decide when discard and future-time prompts appear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using RENSAVIO.Common;
using RENSAVIO.Common.VueCentric;
using BEHInputOutput.DataModels;

namespace BEHInputOutput.Views
{
    public partial class IOInput : Form
    {
        /// <summary>
        /// Set by any volume or capture-time change and cleared by Inits; while true, switching
        /// type or cancelling asks before data is lost.
        /// </summary>
        private bool isEditing;
        private bool dtpDoNotCloseFlag;
        /// <summary>
        /// Stays true until IOInput_Load ends, so the values set by the constructor and Load skip
        /// the future-time check and the discard prompt.
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// Record being edited; when it is non-null, Load locks the type choice and fills the form
        /// from it.
        /// </summary>
        private PatientIO _Record;
        /// <summary>
        /// Volume above which Value_Changing asks for confirmation; it is read once per dialog from
        /// the server parameter in the constructor.
        /// </summary>
        private int maxVolumeWarning;

        /// <summary>
        /// Lines added by every save attempt during this dialog's lifetime; it is never cleared, so
        /// the Activity Log button shows all of them.
        /// </summary>
        List<string> activityLog = new List<string>();

        /// <summary>
        /// When set, BuildArrayAndStore writes the save result of a save with values to its
        /// RefreshTotals.
        /// </summary>
        public PatientData MyParentForm { get; set; }

        public IOInput()
        {
            InitializeComponent();
            this.dtpCaptureDate.DateTimePickerElement.ShowTimePicker = true;
            this.dtpCaptureDate.Format = DateTimePickerFormat.Custom;
            this.dtpCaptureDate.CustomFormat = "MM/dd/yyyy HH:mm";
            ((RadDateTimePickerCalendar)this.dtpCaptureDate.DateTimePickerElement.CurrentBehavior).DropDownMinSize = new Size(330, 300);
            this.dtpCaptureDate.Culture = new CultureInfo("en-GB");
            // Starts at the server's current time; isLoading is still true here, so the
            // future-time check in dtpCaptureDate_ValueChanging does not run.
            this.dtpCaptureDate.Value = DateFunctions.FMDateToDate(Context.FMNow);
            this.statusStrip1.Visible = false;
            // Threshold used by Value_Changing, fetched through the CIAVMRPC GETPAR call with the
            // parameter name shown.
            maxVolumeWarning = RpcClient.CallInt("CIAVMRPC GETPAR", new object[] { "BEHOGMY WARN AT LEVEL" });
        }

        /// <summary>
        /// Shows the dialog only for a non-null record; with null the form is built but never
        /// shown.
        /// </summary>
        public static void Execute(PatientIO itm)
        {
            using (var f = new IOInput())
            {
                if (itm != null)
                {
                    f.isEditing = true;
                    f._Record = itm;
                    f.ShowDialog();
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only RadRadioButton children count; the exact type test skips pnlDate, and at most
            // one button is checked, so a click saves one type. The status text is set even when
            // no button is checked.
            foreach (Control c in pnlType.Controls)
            {
                if (c.GetType() == typeof(RadRadioButton))
                {
                    RadRadioButton rb = (RadRadioButton)c;
                    if (rb.IsChecked)
                    {
                        BuildArrayAndStore(rb);
                    }
                }
            }
            Context.SetStatus("Input/Output Values stored...");
        }

        /// <summary>
        /// Builds the save string for the chosen type, saves it if any volume is above zero, logs
        /// what was sent and then clears the form. The radio Tag must parse as an integer; designer
        /// tags are "1", "2" and "3".
        /// </summary>
        private void BuildArrayAndStore(RadRadioButton rb)
        {
            #region Local Functions
            // Maps the radio tag to the type code sent to the server; "1" and any unknown tag give
            // "I".
            string GetTypeText(string fc)
            {
                string val = "";

                switch (fc)
                {
                    case "2":
                        val = "IV";
                        break;
                    case "3":
                        val = "O";
                        break;
                    default:
                        val = "I";
                        break;
                }
                return val;
            }
            #endregion Local Functions

            RadGroupBox gp = null;
            bool anyValue = false;

            // Header fields joined with MFunctions.U: patient, encounter date and location,
            // capture time and type code. Item fields are appended to this below.
            var itemData = $"{Context.Patient.Handle}{MFunctions.U}" +
                $"{DateFunctions.DateToFMDateStr(Context.Encounter.DateTime)}:{Context.Encounter.Location}" +
                $"{MFunctions.U}{DateFunctions.DateToFMDateStr(dtpCaptureDate.Value)}{MFunctions.U}" +
                $"{GetTypeText(rb.Tag.ToString())}{MFunctions.U}";

            switch (int.Parse(rb.Tag.ToString()))
            {
                case 1:
                    gp = gbIntake;
                    break;
                case 2:
                    gp = gbIVIntake;
                    break;
                case 3:
                    gp = gbOutput;
                    break;
            }

            // gp stays null for an unknown tag, so nothing is appended or logged and the save is
            // skipped.
            if (gp != null)
            {
                activityLog.Add(gp.Text);
                activityLog.Add("Capture Date/Time: " +
                    dtpCaptureDate.Value.ToString("g", DateTimeFormatInfo.InvariantInfo));

                // GetControlsOfType matches subclasses too, so the exact type test below keeps
                // plain RadSpinEditor controls only.
                foreach (Control c in GetControlsOfType<RadSpinEditor>(gp))
                {
                    if (c.GetType() == typeof(RadSpinEditor))
                    {
                        RadSpinEditor ud = c as RadSpinEditor;
                        // Zero-valued items are left out. Example: Output with Urine 250 and
                        // comment "clear" and N/G 100 with no comment appends
                        // "URINE:250:clear;N/G:100:;".
                        if (ud.Value > 0)
                        {
                            // Comment boxes are matched by the same Tag text as their spin editor,
                            // such as "URINE". The record's delimiters are taken out of the
                            // comment, so "dark; 2:00" is sent as "dark 200".
                            string comment = GetRelatedComment(gp, ud.Tag.ToString()).Xlate(":;" + MFunctions.U, "");
                            anyValue = true;
                            itemData += $"{ud.Tag}:{ud.Value}:" +
                                $"{comment};";

                            activityLog.Add(ud.Tag + " = " + ud.Value +
                                (comment.Length > 0 ? "   [" + comment + "]" : ""));
                        }
                    }
                }
            }
            // Without a positive value no server call is made and the log holds only the header
            // lines, but Inits still clears the form.
            if (anyValue)
            {
                var rslt = RpcClient.CallBool("BEHOGMY SAVEIO", itemData);
                if (MyParentForm != null)
                    MyParentForm.RefreshTotals = rslt;
                activityLog.Add("Saved at: " +
                    Context.Session.HostDateTime.ToString("g", DateTimeFormatInfo.InvariantInfo) + "\r\n\r\n");
                btnActivityLog.Enabled = true;
            }
            // Clearing comes after the save so the values above are read before they are reset.
            Inits();
        }

        /// <summary>
        /// Returns the text of the first RadTextBox in the group whose Tag equals tag, or "" when
        /// none matches.
        /// </summary>
        private string GetRelatedComment(RadGroupBox gb, string tag)
        {
            string val = "";

            foreach (Control c in GetControlsOfType<RadTextBox>(gb))
            {
                if (c.Tag is string && (string)c.Tag == tag)
                {
                    val = c.Text;
                    break;
                }
            }
            return val;
        }
        /// <summary>
        /// Each type change calls UpdateControls, which clears every entry through Inits.
        /// </summary>
        private void rbType_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            UpdateControls(int.Parse((sender as RadRadioButton).Tag.ToString()));
        }

        /// <summary>
        /// Outside loading, a pending entry must be confirmed as discarded before the type can
        /// change; declining cancels the toggle so the entries stay.
        /// </summary>
        private void rbType_ToggleStateChanging(object sender, StateChangingEventArgs args)
        {
            if (isEditing && !isLoading)
            {
                if (Utility.Confirm("Do you wish to discard the unsaved data", "Unsaved Data"))
                {
                    args.Cancel = false;
                    isEditing = false;
                }
                else
                {
                    args.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Same pattern as the other check box handlers: the comment box follows the spin editor's
        /// enabled state. Unchecking sets the value to 0, which fires Value_Changed and lowers the
        /// total.
        /// </summary>
        private void chkOther_CheckStateChanged(object sender, EventArgs e)
        {
            this.udOther.Enabled = this.chkOther.Checked;
            this.tbOther.Enabled = this.udOther.Enabled;

            if (this.chkOther.Checked)
            {
                this.udOther.Focus();
            }
            else
            {
                this.udOther.Value = 0;
            }
        }

        private void chkIrrigation_CheckStateChanged(object sender, EventArgs e)
        {
            this.udIrrigation.Enabled = this.chkIrrigation.Checked;
            this.tbIrrigation.Enabled = this.udIrrigation.Enabled;

            if (this.chkIrrigation.Checked)
            {
                this.udIrrigation.Focus();
            }
            else
            {
                this.udIrrigation.Value = 0;
            }
        }

        private void chkTFeed_CheckStateChanged(object sender, EventArgs e)
        {
            this.udTFeed.Enabled = this.chkTFeed.Checked;
            this.tbTFeed.Enabled = this.udTFeed.Enabled;

            if (this.chkTFeed.Checked)
            {
                this.udTFeed.Focus();
            }
            else
            {
                this.udTFeed.Value = 0;
            }
        }

        private void chkOral_CheckStateChanged(object sender, EventArgs e)
        {
            this.udOral.Enabled = this.chkOral.Checked;
            this.tbOral.Enabled = this.udOral.Enabled;

            if (this.chkOral.Checked)
            {
                this.udOral.Focus();
            }
            else
            {
                this.udOral.Value = 0;
            }
        }

        private void chkAdmixture_CheckStateChanged(object sender, EventArgs e)
        {
            this.udAdmixture.Enabled = this.chkAdmixture.Checked;
            this.tbAdmixture.Enabled = this.udAdmixture.Enabled;

            if (this.chkAdmixture.Checked)
            {
                this.udAdmixture.Focus();
            }
            else
            {
                this.udAdmixture.Value = 0;
            }
        }

        private void chkPiggyBack_CheckStateChanged(object sender, EventArgs e)
        {
            this.udPiggyBack.Enabled = this.chkPiggyBack.Checked;
            this.tbPiggyBack.Enabled = this.udPiggyBack.Enabled;

            if (this.chkPiggyBack.Checked)
            {
                this.udPiggyBack.Focus();
            }
            else
            {
                this.udPiggyBack.Value = 0;
            }
        }

        private void chkUrine_CheckStateChanged(object sender, EventArgs e)
        {
            this.udUrine.Enabled = this.chkUrine.Checked;
            this.tbUrine.Enabled = this.udUrine.Enabled;

            if (chkUrine.Checked)
            {
                udUrine.Focus();
            }
            else
            {
                udUrine.Value = 0;
            }
        }

        private void chkDrainage_CheckStateChanged(object sender, EventArgs e)
        {
            this.udDrainage.Enabled = this.chkDrainage.Checked;
            this.tbDrainage.Enabled = this.udDrainage.Enabled;

            if (this.chkDrainage.Checked)
            {
                this.udDrainage.Focus();
            }
            else
            {
                this.udDrainage.Value = 0;
            }
        }

        private void chkNG_CheckStateChanged(object sender, EventArgs e)
        {
            this.udNG.Enabled = this.chkNG.Checked;
            this.tbNG.Enabled = this.udNG.Enabled;
            if (this.chkNG.Checked)
            {
                this.udNG.Focus();
            }
            else
            {
                this.udNG.Value = 0;
            }
        }

        private void chkEmesis_CheckStateChanged(object sender, EventArgs e)
        {
            this.udEmesis.Enabled = this.chkEmesis.Checked;
            this.tbEmesis.Enabled = this.udEmesis.Enabled;

            if (this.chkEmesis.Checked)
            {
                this.udEmesis.Focus();
            }
            else
            {
                this.udEmesis.Value = 0;
            }
        }

        private void chkFeces_CheckStateChanged(object sender, EventArgs e)
        {
            this.udFeces.Enabled = this.chkFeces.Checked;
            this.tbFeces.Enabled = this.udFeces.Enabled;

            if (this.chkFeces.Checked)
            {
                this.udFeces.Focus();
            }
            else
            {
                this.udFeces.Value = 0;
            }
        }
        private void chkOutOther_CheckStateChanged(object sender, EventArgs e)
        {
            this.udOutOther.Enabled = this.chkOutOther.Checked;
            this.tbOutOther.Enabled = this.udOutOther.Enabled;

            if (this.chkOutOther.Checked)
            {
                this.udOutOther.Focus();
            }
            else
            {
                this.udOutOther.Value = 0;
            }
        }

        private void chkBlood_CheckStateChanged(object sender, EventArgs e)
        {
            this.udBlood.Enabled = this.chkBlood.Checked;
            this.tbBlood.Enabled = this.udBlood.Enabled;

            if (this.chkBlood.Checked)
            {
                this.udBlood.Focus();
            }
            else
            {
                this.udBlood.Value = 0;
            }
        }

        private void chkOutBlood_CheckStateChanged(object sender, EventArgs e)
        {
            this.udOutBlood.Enabled = this.chkOutBlood.Checked;
            this.tbOutBlood.Enabled = this.udOutBlood.Enabled;

            if (this.chkOutBlood.Checked)
            {
                this.udOutBlood.Focus();
            }
            else
            {
                this.udOutBlood.Value = 0;
            }
        }

        private void chkIVBlood_CheckStateChanged(object sender, EventArgs e)
        {
            this.udIVBlood.Enabled = this.chkIVBlood.Checked;
            this.tbIVBlood.Enabled = this.udIVBlood.Enabled;

            if (this.chkIVBlood.Checked)
            {
                this.udIVBlood.Focus();
            }
            else
            {
                this.udIVBlood.Value = 0;
            }
        }

        /// <summary>
        /// Resets direct children only. Unchecking a box also zeroes its spin editor through its
        /// CheckStateChanged handler.
        /// </summary>
        private void InitCheckBox_ValueControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c.GetType() == typeof(RadCheckBox))
                {
                    (c as RadCheckBox).Checked = false;
                }
                else if (c.GetType() == typeof(RadSpinEditor))
                {
                    (c as RadSpinEditor).Value = 0;
                }
                else if (c.GetType() == typeof(RadTextBox))
                {
                    ((c as RadTextBox)).Text = "";
                }
            }
        }

        /// <summary>
        /// Walks the tree recursively, yielding nested matches before direct children. Callers then
        /// test the exact type because `is T` also matches subclasses.
        /// </summary>
        public IEnumerable<Control> GetControlsOfType<T>(Control control)
        {
            var cs = control.Controls.Cast<Control>();

            return cs.SelectMany(ctrl => GetControlsOfType<T>(ctrl))
                     .Concat(cs)
                     .Where(c => c is T);
        }

        /// <summary>
        /// Clears the containers of all three groups, not just the visible one.
        /// </summary>
        private void Inits()
        {
            foreach (Control c in GetControlsOfType<RadScrollablePanelContainer>(pnlValues))
            {
                if (c.GetType() == typeof(RadScrollablePanelContainer))
                {
                    InitCheckBox_ValueControls(c);
                }
            }

            // Must come after clearing, because the zeroed values fire Value_Changed, which sets
            // isEditing back to true.
            this.isEditing = false;
            this.lblVolumeTotal.Text = "0";
            this.btnCancel.Text = "Close";
        }

        private void Value_Changed(object sender, EventArgs e)
        {
            this.isEditing = true;
            // The total covers only the group holding the changed editor; if its parent is not a
            // RadScrollablePanelContainer, the total shows 0.
            CalculateVolumeTotal((sender as RadSpinEditor).Parent as RadScrollablePanelContainer);
            this.btnOk.Enabled = this.isEditing;
            this.btnCancel.Text = this.isEditing ? "Cancel" : "Close";
        }

        /// <summary>
        /// Only the spin editors whose ValueChanging is wired here get the threshold prompt.
        /// </summary>
        private void Value_Changing(object sender, ValueChangingEventArgs e)
        {
            var ctrl = (RadSpinEditor)sender;
            try
            {
                // Example: with a threshold of 1000, typing 1200 asks for confirmation, and
                // answering no cancels the change. A value that Convert.ToInt32 cannot convert is
                // rejected in the catch.
                if (Convert.ToInt32(e.NewValue) > maxVolumeWarning)
                {
                    e.Cancel = !Utility.Confirm("The volume entered exceeds the threshold warning value. Is the current value correct");
                }
            }
            catch
            {
                e.Cancel = true;
            }
        }

        private void UpdateControls(int idx)
        {
            // The status strip with the total stays hidden until a type is first chosen.
            statusStrip1.Visible = true;
            switch (idx)
            {
                case 1:
                    this.gbIVIntake.Visible = false;
                    this.gbOutput.Visible = false;
                    this.gbIntake.Visible = true;
                    // Docking the shown group to Fill overrides its designer location and size.
                    this.gbIntake.Dock = DockStyle.Fill;
                    break;
                case 2:
                    this.gbOutput.Visible = false;
                    this.gbIntake.Visible = false;
                    this.gbIVIntake.Visible = true;
                    this.gbIVIntake.Dock = DockStyle.Fill;
                    break;
                case 3:
                    this.gbIntake.Visible = false;
                    this.gbIVIntake.Visible = false;
                    this.gbOutput.Visible = true;
                    this.gbOutput.Dock = DockStyle.Fill;
                    break;
            }
            Inits();
        }

        private void dtpCaptureDate_Validating(object sender, CancelEventArgs e)
        {
        }


        private void dtpCaptureDate_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (!isLoading)
            {
                // Server time is the limit, so the PC clock does not decide what counts as a
                // future time.
                var tc = DateFunctions.FMDateToDate(Context.FMNow);
                if (e.NewValue.GetType() == typeof(DateTime))
                {
                    if ((DateTime)e.NewValue > tc)
                    {
                        dtpDoNotCloseFlag = true;
                        Utility.ShowWarning("Future times are not allowed.");
                        e.Cancel = true;
                    }
                }
                // Any attempted change after loading, even a rejected future time, marks the form
                // as edited.
                this.btnCancel.Text = "Cancel";
                isEditing = true;
            }
        }

        private void dtpCaptureDate_Closing(object sender, RadPopupClosingEventArgs args)
        {
        }

        private void IOInput_Load(object sender, EventArgs e)
        {
            // Edit mode: the type radios are disabled so the record's type cannot change.
            if (this._Record != null)
            {
                this.rbIntake.Enabled = false;
                this.rbIVIntake.Enabled = false;
                this.rbOutput.Enabled = false;
                this.dtpCaptureDate.Value = this._Record.CaptureDate;
                // Checking the radio fires UpdateControls and Inits first, so the urine volume set
                // below is not cleared. isLoading is still true, so no discard prompt appears.
                switch (this._Record.Type)
                {
                    case Constants.IOType.Oral:
                        this.rbIntake.IsChecked = true;
                        break;
                    case Constants.IOType.IV:
                        this.rbIVIntake.IsChecked = true;
                        break;
                    default:
                        this.rbOutput.IsChecked = true;
                        // Only URINE records are filled into the form; other method types only
                        // select their type.
                        if (_Record.MethodTypeName == "URINE")
                        {
                            chkUrine.Checked = true;
                            udUrine.Value = (decimal)_Record.VolumeML;
                        }
                        break;
                }
            }
            isLoading = false;
        }
        
        /// <summary>
        /// Sums positive spin editor values that are direct children of sp. Example: 1500 and 250
        /// give "1,750" in the invariant "#,0" format.
        /// </summary>
        private void CalculateVolumeTotal(RadScrollablePanelContainer sp)
        {
            decimal vol = 0;
            if (sp != null)
            {
                RadSpinEditor ctrl;
                foreach (var c in sp.Controls)
                {
                    if (c.GetType() == typeof(RadSpinEditor))
                    {
                        ctrl = c as RadSpinEditor;
                        if (ctrl.Value > 0)
                            vol += ctrl.Value;
                    }
                }
            }
            lblVolumeTotal.Text = vol.ToString("#,0", CultureInfo.InvariantCulture);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (isEditing)
            {
                if (!Utility.Confirm("There is unsaved data which will be lost. Continue?"))
                {
                    // The designer gives this button DialogResult.Cancel; setting None here keeps
                    // the dialog open when the user declines.
                    this.DialogResult = DialogResult.None;
                }
            }
        }

        private void btnActivityLog_Click(object sender, EventArgs e)
        {
            // Prefixes the log with the patient name and encounter time; each log entry is shown
            // on its own line.
            Utility.ShowInfo("Patient: " + Context.Patient.Name + "\r\n"
                + "Encounter Date/Time: " + Context.Encounter.DateTime.ToString("g", DateTimeFormatInfo.InvariantInfo) + "\r\n\r\n"
                + string.Join(Environment.NewLine, activityLog.ToArray()), "Information stored since dialog was opened.");
        }
        private void textbox_MouseHover(object sender, EventArgs e)
        {
            // Shows the full comment as a tooltip, since the 100-pixel box can hide long text.
            toolTip1.SetToolTip((RadTextBox)sender, (sender as RadTextBox).Text);
        }
    }
}
