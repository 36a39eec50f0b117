/*
 * Shows a modal WPF dialog that edits a copy of one input/output record. The copy is the
 * DataContext, so the date, volume and comment controls read and write it directly. Execute asks
 * the server for the visit's allowed date range and limits the picker to it. It also makes the
 * record read-only when its location differs from the encounter's. After Window_Loaded clears
 * isLoading, the change handlers set ValueModified, which enables Save. Save sends the edited
 * values by RPC and closes the dialog with a true result.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using RENSAVIO.Common;
using RENSAVIO.Common.Collections;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common.VueCentric.Vista;
using RENSAVIO.Common.VueCentric.Vista.Models.Visit;
using BEHInputOutput.Helpers;
using RENSAVIO.Common.UI.Controls;
using static RENSAVIO.Common.DateFunctions;
using static RENSAVIO.Common.MFunctions;
using VueCentric = RENSAVIO.Common.VueCentric;

namespace BEHInputOutput.Views
{
    /// <summary>
    /// WPF display to edit an input/output record: capture date/time and volume.
    /// </summary>
    public partial class IOEditWPF : Window
    {
        /// <summary>
        /// The shallow copy bound as DataContext; the bound controls write edits into it.
        /// </summary>
        private BEHInputOutput.DataModels.PatientIO record;
        private bool modified = false;
        private bool isEditing = false;
        /// <summary>
        /// Supplies WarnLevel for the volume check. Execute sets it, and it must be set before the
        /// user changes the volume.
        /// </summary>
        public PatientData MyParentForm { get; set; }

        public IOEditWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Execute the form using the received string
        /// </summary>
        /// <param name="itm"></param>
        /// <returns></returns>
        public static bool Execute(PatientData pd, BEHInputOutput.DataModels.PatientIO itm)
        {
            IOEditWPF f = new IOEditWPF();
            if (itm != null)
            {
                f.record = itm.ShallowCopy(); //we execute under a copy so as to not modify data on the list until we receive confirmation from VistA that the values has been update
                f.DataContext = f.record;
                f.MyParentForm = pd;
                f.Title = "Editing - " + (f.record.Type.GetDescription());
                // The reply holds the start and stop FileMan dates as its first two U pieces. They
                // become the picker's minimum and maximum.
                var itmDates = RpcClient.CallString("BEHOGMY GIDTRNG", VueCentric.Context.Patient.Handle, VueCentric.Context.Encounter.VisitStr);
                DateTime printStartDateTime = itmDates.Piece(U, 1).FMDateStrToDate();
                DateTime printStopDateTime = itmDates.Piece(U, 2).FMDateStrToDate();
                f.DtpCaptureDate.MinDate = printStartDateTime;
                f.DtpCaptureDate.MaxDate = printStopDateTime;
                //Set record not editable if location does not match encounter location
                f.record.Editable = (f.record.LocationIEN == VueCentric.Context.Encounter.Location);
                if (!f.record.Editable)
                {
                    f.Title += " (Read-only)";
                    f.spButtons.ToolTip = " Form is disabled because encounter location does not match record location(" + f.record.LocationName + ").";

                    f.ToolTip = f.spButtons.ToolTip;
                    // Disabling the Border disables the Save button inside it. Save therefore
                    // stays unusable even when ValueModified sets btnOk.IsEnabled, while Cancel
                    // stays usable.
                    f.bdOkButton.IsEnabled = false;
                }
                f.ShowDialog();
            }

            // A null record shows no dialog and returns false.
            if (itm == null)
            {
                return false;
            }

            // True only when btnOk_Click set DialogResult after sending the update.
            return (f.DialogResult == true);
        }

        /// <summary>
        /// Flag to indicate that data has been modified since last save to server
        /// </summary>
        public bool ValueModified
        {
            get { return modified; }
            set
            {
                // While loading, binding-driven change events leave the flag and the buttons
                // unchanged.
                if (!isLoading)
                {
                    modified = value;
                    // Save is enabled only while the flag is true.
                    btnOk.IsEnabled = (value);
                    btnCancel.Content = (value ? "Cancel" : "Close");
                }
            }
        }

        /// <summary>
        /// Starts true, so changes raised while the controls bind to the record do not count as
        /// edits. Window_Loaded clears it.
        /// </summary>
        private bool isLoading = true;
        #region Event Handlers
        /// <summary>
        /// Event Handler to an update the input and output data in VistA
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // With invalid date text, an error is shown and the dialog stays open.
            if (DtpCaptureDate.IsInputValid)
            {
                // Uses the same payload layout as the WinForms dialog. If no date is selected, the
                // server host's current time is sent instead. The comment comes from
                // record.Comment, which the Comment box is bound to.
                RpcClient.CallString("BEHOGMY EDIT", record.IEN, VueCentric.Context.Patient.Handle.ToString() + U + record.LocationIEN.ToString() + U + ((DtpCaptureDate.SelectedDateTime != null) ? DtpCaptureDate.SelectedDateTime.GetValueOrDefault().DateToFMDateStr() : VueCentric.Context.Session.HostDateTime.DateToFMDateStr()) + U + record.RawData.Piece(U, 2).Piece(":", 1) + U + record.MethodTypeIEN + ":" + udVolume.Value + ":" + record.Comment);
                VueCentric.Context.SetStatus("Input/Output Values updated...");
                // Setting DialogResult closes the window.
                DialogResult = true;
            }
            else Utility.ShowError("A valid capture date/time must be entered.", "Invalid Entry");
        }

        #endregion

        /// <summary>
        /// Event handler to cancel the operation and record associated value from the server; restoring the original values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (ValueModified && record.Editable)
            {
                if (!Utility.Confirm("There is unsaved data which will be lost. Continue?"))
                {
                    return;
                }
            }
            // A false result makes Execute return false.
            DialogResult = false;
        }

        /// <summary>
        /// Event handler to sanitize RadNumericUpDown input; preventing data that is too high or data over the threshold.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadNumericUpDown_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            if (!isLoading)
            {
                Telerik.Windows.Controls.RadNumericUpDown radNumeric = (Telerik.Windows.Controls.RadNumericUpDown)(sender);
                // An entry above 99999, such as 120000, is reset to 0 with a warning. An entry
                // above WarnLevel needs confirmation: with a WarnLevel of 2000, entering 2500 asks
                // the user, and declining resets it to 0. Either way the form is then marked
                // modified.
                if (e.NewValue > 99999)
                {
                    Utility.ShowWarning("The new value exceeds the maximum limit allowed.");
                    // Resetting the value raises this handler again with 0.
                    radNumeric.Value = 0;
                    radNumeric.Focus();
                }
                else if (e.NewValue > MyParentForm.WarnLevel)
                {
                    if (!Utility.Confirm("Your input exceeds the warning threshold of " + MyParentForm.WarnLevel.ToString() + ".\r\nIs this correct?"))
                    {
                        radNumeric.Value = 0;
                        radNumeric.Focus();
                    }
                }
                ValueModified = true;
            }
        }

        #region WPF event handlers
        /// <summary>
        /// Event handler to respond to input textbox text changed event
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit to the comment counts as a change.
            ValueModified = true;
        }

        #endregion

        private void UpdateControls(bool flag)
        {
            isEditing = flag;
            btnOk.IsEnabled = flag;
            btnCancel.Content = (isEditing ? "Cancel" : "Close");
        }

        private void DtpCaptureDate_ValueChanged(object sender, EventArgs e)
        {
            ValueModified = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The order matters: the setter ignores changes while isLoading is true. Clearing it
            // first lets this reset disable Save and label the button Close.
            isLoading = false;
            ValueModified = false;
        }

        /// <summary>
        /// Marks the form modified on every typed character, before the control commits the new
        /// value.
        /// </summary>
        private void udVolume_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            ValueModified = true;
        }

        private void DtpCaptureDate_SelectedDateChanged(object sender, DateChangedEventArgs e)
        {
            // Changing the capture date in the picker counts as a change.
            ValueModified = true;
        }
    }
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
