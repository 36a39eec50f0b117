/*
 * Runs the modal intake/output entry window. Execute refuses future encounters, asks the server
 * for the allowed capture range, clamps the preselected time into that range and checks a type
 * radio button, which fills the item list for that category. Volume edits are checked against a
 * hard limit and the user's warning level, and they drive the running total and the OK/Cancel
 * state. On OK, the ticked items with positive volumes are packed into one U-delimited record and
 * sent in a single server call. Each save is added to an in-memory activity log that lasts as long
 * as the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using RENSAVIO.Common;
using RENSAVIO.Common.UI.Controls;
using RENSAVIO.Common.VueCentric;
using BEHInputOutput.DataModels;
using static RENSAVIO.Common.DateFunctions;
using static System.Environment;
using static RENSAVIO.Common.Utility;
using static RENSAVIO.Common.MFunctions;
using static RENSAVIO.Common.VueCentric.Context;
using static RENSAVIO.Common.VueCentric.RpcClient;
using Binding = System.Windows.Data.Binding;
using RENSAVIO.Common.Extensions;

namespace BEHInputOutput.Views
{
    /// <summary>
    /// Interaction logic for IOInputWPF.xaml
    /// </summary>
    public partial class IOInputWPF
    {
        
        
        /// <summary>
        /// Host form whose user settings supply the default type and the warning level, and whose
        /// RefreshTotals is set from the save result.
        /// </summary>
        public PatientData MyParentForm
        { get; set; }
        
        #region private data members
        /// <summary>
        /// Radio button of the current category; its Tag ("1", "2" or "3") picks the items shown
        /// and the type code sent on save.
        /// </summary>
        private RadioButton SelectedType { get; set; }
        /// <summary>
        /// -1 means no preselection, so Execute falls back to the user's default type.
        /// </summary>
        private int PreSelectType { get; set; }
        private DateTime? PreSelectDateTime { get; set; }
        /// <summary>
        /// Set when a ticked item focuses its field or any shown item has a positive volume; Close
        /// and type switching check it before discarding input.
        /// </summary>
        private bool isEditing;
        /// <summary>
        /// Stays true until Window_Loaded, so ValueModified ignores the changes Execute makes while
        /// it sets the date and type.
        /// </summary>
        private bool isLoading = true;
        private bool modified;
        /// <summary>
        /// Every type item from the server, loaded once per window; items holds the subset for the
        /// current category, and both collections share the same item objects.
        /// </summary>
        private ObservableCollection<GMRYTypeItem> typeList = new ObservableCollection<GMRYTypeItem>();
        private ObservableCollection<GMRYTypeItem> items = new ObservableCollection<GMRYTypeItem>();
        /// <summary>
        /// Lines shown by the Activity Log button; it only grows while the window is open.
        /// </summary>
        private List<string> activityLog = new List<string>();
        #endregion

        #region constructors

        public IOInputWPF()
        {
            InitializeComponent();
            // Types must be loaded before Execute checks a radio button, because rb_Checked
            // filters typeList.
            BuildMasterTypeList();
        }

        #endregion

        #region public interface

        /// <summary>
        /// defType 0, 1 or 2 checks Intake, IV Intake or Output (Tags 1, 2, 3); any other value
        /// checks nothing. entryTime is clamped into the server's allowed range.
        /// </summary>
        public static void Execute(PatientData pd, int defType = -1, DateTime? entryTime = null)
        {
            var win = new IOInputWPF()
                      {
                          PreSelectType = defType,
                          PreSelectDateTime = entryTime,
                          MyParentForm = pd
                      };

            // A future encounter ends the call here, and the window is never shown.
            if (Encounter.DateTime > HostDateTime)
            {
                ShowWarning("The selected encounter is in the future. New entries are not allowed.");
                return;
            }

            // The reply carries the earliest and latest allowed capture times in pieces 1 and 2,
            // which become the picker's bounds.
            string s = CallString("BEHOGMY GIDTRNG", Patient.Handle, Encounter.VisitStr);
            DateTime day1 = DateFunctions.FMDateStrToDate(s.Piece(U, 1));
            DateTime day2 = DateFunctions.FMDateStrToDate(s.Piece(U, 2));
            win.DtpCaptureDate.MinDate = day1;
            win.DtpCaptureDate.MaxDate = day2;
            // The default is the latest allowed time. Example: with a range of 08:00–17:00, an
            // entryTime of 18:30 gives 17:00, 06:00 gives 08:00, and 12:00 stays as it is.
            var selDate = win.PreSelectDateTime ?? day2;
            if (win.PreSelectDateTime.HasValue)
                selDate = win.PreSelectDateTime > day2 ? day2 : win.PreSelectDateTime < day1 ? day1 : win.PreSelectDateTime.Value;
            // This raises SelectedDateChanged, but isLoading is still true, so the window does not
            // count as modified.
            win.DtpCaptureDate.SelectedDateTime = selDate;
            int typeSelection = win.PreSelectType > -1 ? win.PreSelectType : pd.CurrentUserSettings.DefaultEnterType.ToIntDef(0);
            switch (typeSelection)
            {
                case 0:
                    // Checking the button raises rb_Checked, which fills the item list before the
                    // window opens.
                    win.rbIntake.IsChecked = true;
                    break;
                case 1:
                    win.rbIVIntake.IsChecked = true;
                    break;
                case 2:
                    win.rbOutput.IsChecked = true;
                    break;
            }
            win.ShowDialog();
        }

        #endregion

        #region private implementation

        /// <summary>
        /// Each line returned by the server becomes one item; GetGMRYItem does the parsing.
        /// </summary>
        private void BuildMasterTypeList()
        {
            var al = new ArrayList();
            al.Clear();
            CallList("BEHOGMY GETTYPES", al);

            typeList.Clear();
            for (int i = 0; i < al.Count; i++)
            {
                typeList.Add(GMRYTypeItem.GetGMRYItem(al[i].ToString(), true));
            }
        }

        /// <summary>
        /// Ignored while loading; otherwise it enables OK and switches the second button between
        /// Cancel and Close.
        /// </summary>
        public bool ValueModified
        {
            get { return modified; }
            set
            {
                if (!isLoading)
                {
                    modified = value;

                    btnOk.IsEnabled = value;
                    btnCancel.Content = value ? "Cancel" : "Close";
                }
            }
        }

        private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A date that does not parse blocks the save, and nothing is sent.
            if (DtpCaptureDate.IsInputValid)
                BuildAndStore();
            else
                ShowError("A valid capture date/time must be entered.", "Invalid Entry");
        }
        /// <summary>
        /// Builds one record: patient, encounter date:location, capture time and type code, then an
        /// ID:volume:comment; segment for each qualifying item. Example: item 12 with 250 ml and
        /// the comment tea, plus item 15 with 100 ml, end the record with 12:250:tea;15:100:;
        /// </summary>
        private void BuildAndStore()
        {
            // Create a function to handle conversion
            string GetTypeID(string strInput)
            {
                // Tag "2" maps to IV and "3" to O; anything else, including "1", maps to I.
                string strReturn = "";
                switch (strInput)
                {
                    case "2":
                        strReturn = "IV";
                        break;
                    case "3":
                        strReturn = "O";
                        break;
                    default:
                        strReturn = "I";
                        break;
                }

                return strReturn;
            }

            bool infoSaved = false;
            string infoToSave = "";
            // When no capture time is selected, the current time is used instead.
            infoToSave = Patient.Handle + U +
                         //--  encounter and location
                         DateFunctions.DateToFMDateStr(Encounter.DateTime) + ":" + Encounter.Location + U +
                         //--  entry date/time
                         DateFunctions.DateToFMDateStr(DtpCaptureDate.SelectedDateTime ?? DateFunctions.FMDateToDate(FMNow)) + U +
                         //--  type of entry, i.e., intake, IV intake or output
                         GetTypeID(SelectedType.Tag.ToString()) + U;

            // The type and capture lines are logged on every OK, before it is known whether any
            // item qualifies.
            activityLog.Add("Type: " + SelectedType.Content);
            var iCapDateTime = DtpCaptureDate.SelectedDateTime ?? DateFunctions.FMDateToDate(FMNow);

            activityLog.Add("Capture Date/Time: " + iCapDateTime.ToString("g", DateTimeFormatInfo.InvariantInfo));



            foreach (GMRYTypeItem item in items)
            {
                // Unticked items and zero volumes are left out of both the record and the log.
                if (item.IsSelected && item.Volume>0)
                {
                    infoSaved = true;
                    infoToSave = infoToSave +
                                 //--  the format of each measurement is <parameter ID>:<volume in ml>:<comment>;
                                 //--  so the comment goes without those delimiters
                                 item.ID + ":" + item.Volume + ":" + item.Comment.Xlate(":;" + U, "") + ";";
                    activityLog.Add(item.Label + " = " + item.Volume + "ml(s)" + (item.Comment.Length>0?"   ["+item.Comment +"]":""));
                    infoSaved = true;

                }
            }

           
            // With no qualifying item, no server call is made, but Inits still resets the footer.
            if (infoSaved)
            {
                 // A successful result tells the host form to refresh its totals.
                 bool status = CallBool("BEHOGMY SAVEIO", infoToSave);

                if (status)
                    MyParentForm.RefreshTotals = true;
                else
                {
                    ShowError("The entries could not be saved.", "Save Failed");
                    return;
                }

                //Update current Activity Log
                activityLog.Add("Saved at: " + Session.HostDateTime.ToString("g", DateTimeFormatInfo.InvariantInfo) + NewLine +
                 NewLine);

                btnActivityLog.IsEnabled = true;

                // Clear all Intake/Output/IV  Values
                ClearItemValues();
                
           }

            Inits();
        }

        /// <summary>
        /// Returns the footer and editing flag to the no-edit state; item values are handled by the
        /// caller.
        /// </summary>
        private void Inits()
        {
            isEditing = false;
            tblkValue.Text = "0";
            btnOk.IsEnabled = false;
            btnCancel.Content = "Close";
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The user is asked only when isEditing is set; if they confirm, or nothing was being
            // edited, the window closes with DialogResult false.
            if (isEditing && !Confirm("There is unsaved data which will be lost. Continue?"))
                return;

            DialogResult = false;
        }

        /// <summary>
        /// Unticks items in every category, not only in the one shown.
        /// </summary>
        private void ClearItemValues()
        {
            foreach (GMRYTypeItem num in typeList)
            {
                num.IsSelected = false;
            }
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Rebuilds the list for the category in the button's Tag. It shows the enabled items of
        /// that category, ticks the defaults, and orders the rest by label with OTHER last.
        /// Example: OTHER, URINE and EMESIS are shown as EMESIS, URINE, OTHER.
        /// </summary>
        private void rb_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            gbType.Header = "Value in Milliliters(ml)";

            items.Clear();

            var rb = sender as RadioButton;
            SelectedType = rb;
            int type = int.Parse(rb.Tag.ToString());
            foreach (GMRYTypeItem item in typeList)
            {
                if (item.CategoryID == type && !item.Disabled)
                {
                    item.IsSelected = item.Default;
                    items.Add(item);
                }
            }

            // OTHER gets sort key 1 and every other label gets 0, so OTHER sorts after everything
            // else before the label order applies.
            var newItems = (from i in items
                            orderby i.Label == "OTHER" ? 1 : 0, i.Label
                            select i);


            icTodoList.ItemsSource = newItems;
        }

        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            var data = ((CheckBox)sender).DataContext;
            SetTextBoxFocus(data);
        }

        /// <summary>
        /// Finds the row's container and a TextBox inside it, sets isEditing and moves focus there,
        /// so ticking an item jumps to its entry field. Nothing happens if the row has not been
        /// generated yet.
        /// </summary>
        private void SetTextBoxFocus(object item)
        {
            // Switch focus to non checkbox items.
            if (icTodoList.ItemContainerGenerator.ContainerFromItem(item) is ContentPresenter cp)
            {
                var tb = Helpers.Utilities.FindVisualChild<TextBox>(cp);
                if (tb != null)
                {
                    isEditing = true;
                    tb.Focus();
                }
            }
        }

        private void btnActivityLog_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Puts a patient, encounter and user header above all the logged lines.
            var msg = "Patient: " + Patient.Name + NewLine +
                      "Encounter Date/Time: " + Encounter.DateTime.ToString("g", DateTimeFormatInfo.InvariantInfo) + NewLine +
                      "User: " + Utility.MixedCase(User.Name) + NewLine + NewLine +
                      string.Join(NewLine, activityLog.ToArray());

            ActivityLog.Execute(this, msg);
        }
        private void tbValue_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ((TextBox) sender).SelectAll();
        }

        /// <summary>
        /// A value over 99999 is always reset to 0. A value above the user's warning level asks for
        /// confirmation and is reset to 0 if declined. Example: with a warning level of 1000, 1500
        /// asks and 100000 resets. The editing state and the total are then recomputed.
        /// </summary>
        private void RadNumericUpDown_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            // Looks at the volume of every shown item, ticked or not.
            bool Editing() => items.Any(cus => cus.Volume > 0);

            var theNumericUpDown = (Telerik.Windows.Controls.RadNumericUpDown) sender;
            if (e.NewValue > 99999)
            {
                ShowInfo("The new value exceeds the maximum limit allowed.");
                theNumericUpDown.Value = 0;
                theNumericUpDown.Focus();
            }
            else if (e.NewValue > MyParentForm.WarnLevel)
            {
                if (!Confirm("Your input exceeds the warning threshold of " + MyParentForm.WarnLevel + ".\r\nIs this correct?"))
                {
                    theNumericUpDown.Value = 0;
                    theNumericUpDown.Focus();
                }
            }

            isEditing = Editing();
            CalculateVolumeTotal();
            btnOk.IsEnabled = isEditing;
            btnCancel.Content = isEditing ? "Cancel" : "Close";
        }

        /// <summary>
        /// Sums only the ticked items. The format #,# shows 1250 as 1,250 and shows 0 as an empty
        /// string.
        /// </summary>
        private void CalculateVolumeTotal()
        {
            decimal vol = 0;
            foreach (GMRYTypeItem item in items)
            {
                if (item.IsSelected)
                    vol += item.Volume;
            }

            tblkValue.Text = vol.ToString("#,#", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Handles the click itself so the switch can be refused. With unsaved input the user is
        /// asked first, and the button is checked only if they confirm.
        /// </summary>
        private void rbType_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            var rb = sender as RadioButton;
            if (isEditing)
            {
                if (Confirm("Do you wish to discard the unsaved data", "Unsaved Data"))
                {
                    ClearItemValues();
                    rb.IsChecked = true;
                    isEditing = false;
                }
            }
            else
            {
                ClearItemValues();
                rb.IsChecked = true;
                isEditing = false;
            }
        }

        /// <summary>
        /// Typing in a volume or comment field counts as a change.
        /// </summary>
        private void RadNumericUpDown_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            ValueModified = true;
        }

        private void RadWatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            ValueModified = true;
        }

        /// <summary>
        /// isLoading is cleared first so that resetting ValueModified takes effect.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            isLoading = false;
            ValueModified = false;
        }

        private void DtpCaptureDate_SelectedDateChanged(object sender, DateChangedEventArgs e)
        {
            ValueModified = true;
        }


        /// <summary>
        /// As each row loads, focus goes to the first ticked item in items, so a default item has
        /// its field focused.
        /// </summary>
        private void DataTemplateGrid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            GMRYTypeItem item = items.FirstOrDefault(r => r.IsSelected);
            if (item != null)
            {
                SetTextBoxFocus(item);
            }
        }

        #endregion
    }
}
