/*
 * Shows a patient's intake and output totals for a chosen time window and hosts the chart form
 * that sits next to the grid. The form is shown, setPatient runs, and then PopulateGrid or
 * UpdateGrid fetch the entries over RPC into _patientIO. The Tag of the checked interval radio
 * button picks the window. DisplayTotals then rebuilds the three grid rows and a summary row whose
 * Sum is the fluid balance. The summary cell is replaced by a button that shows a plus or minus
 * image and, when clicked, explains the sign.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BEHInputOutput.DataModels;
using BEHInputOutput.Helpers;
using RENSAVIO.Common;
using RENSAVIO.Common.ActiveForms;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.VueCentric;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace BEHInputOutput.Views
{
    public partial class PatientData : Form
    {
        private bool inEditMode = false;
        private int _patientHandle;
        /// <summary>
        /// Every fetched intake/output entry, parsed from the RPC result list. FetchDataForPatient
        /// refills it and CalculateTotals filters it, so totals always reflect the last fetch and
        /// not the grid.
        /// </summary>
        private ObservableCollection<PatientIO> _patientIO = new ObservableCollection<PatientIO>();
        private ChartFormWF cwForm;
        /// <summary>
        /// Hospital locations where entry is allowed for patients who are not inpatients. It is
        /// loaded once in the constructor and checked by AddIOEntry against the encounter location.
        /// </summary>
        private ObservableCollection<GeneralLookUp> allowedEntryLocations = new ObservableCollection<GeneralLookUp>();

        private bool _refreshTotals;

        /// <summary>
        /// Setting this to true also refreshes the chart form's grid, so it must not be set before
        /// the constructor has created cwForm.
        /// </summary>
        public bool RefreshTotals
        {
            get => _refreshTotals;

            set
            {
                _refreshTotals = value;
                if (value)
                {
                    cwForm.RefreshGrid();
                }
            }
        }

        private UserSettings _userSettings = new UserSettings();
        public UserSettings CurrentUserSettings => _userSettings;

        /// <summary>
        /// Starts at 5000 and is replaced in the constructor only when the user setting
        /// DefaultWarnAtLevel is greater than zero.
        /// </summary>
        public int WarnLevel { get; set; } = 5000;
        public bool InputAvailable { get; set; }

        /// <summary>
        /// User settings are refreshed before DefaultWarnAtLevel is read from them. The chart form
        /// is docked into pnlChartWF, and the elementHost that shares that panel is hidden.
        /// </summary>
        public PatientData()
        {
            InitializeComponent();
            tsAppInfo.ToolTipText = AppVersion();

            _userSettings.UserLevel = false;
            _userSettings.Refresh();
            cwForm = new ChartFormWF(this);
            pnlChartWF.Controls.Add(cwForm);
            cwForm.Dock = DockStyle.Fill;
            elementHost.Visible = false;
            GetInputLocations();

            WarnLevel = CurrentUserSettings.DefaultWarnAtLevel > 0
                ? CurrentUserSettings.DefaultWarnAtLevel
                : WarnLevel;
        }

        /// <summary>
        /// Fills allowedEntryLocations from the BEHOGMY GETENLOC list, one lookup item per returned
        /// string. An empty result leaves no allowed locations, so only inpatients can enter data.
        /// </summary>
        private void GetInputLocations()
        {
            var x = new ArrayList();
            x.Clear();
            RpcClient.CallList("BEHOGMY GETENLOC", x);
            allowedEntryLocations.Clear();
            for (int i = 0; i < x.Count; i++)
            {
                allowedEntryLocations.Add(GeneralLookUp.GetGeneralLookupItem(x[i].ToString()));
            }
        }

        /// <summary>
        /// Both branches clear the interval radio buttons and reset the chart. Only a handle
        /// greater than zero loads data, through PopulateGrid(true). Otherwise the grid and entry
        /// button are disabled and InitForm shows the "Patient not selected..." text.
        /// </summary>
        public void setPatient(int patientHandle)
        {
            _patientHandle = patientHandle;
            rbAdmission.Visible = Context.Patient.IsInpatient;
            cwForm.ResetChartForm();
            cwForm.ResetCriteriaRange();

            if (IsValidPatient(_patientHandle))
            {
                ResetRadioButtons(null);
                pnlIntervals.Enabled = true;
                grdPatientIOView.Enabled = pnlIntervals.Enabled;
                btnAddIO.Enabled = pnlIntervals.Enabled;
                cwForm.EnableForm(true);

                this.PopulateGrid(true);
            }
            else
            {
                pnlIntervals.Enabled = true;
                grdPatientIOView.Enabled = false;
                btnAddIO.Enabled = false;
                ResetRadioButtons(null);
                InitForm();
                cwForm.EnableForm(false);
            }
        }

        /// <summary>
        /// Clears the grid's data source, templates, relations, rows and summary rows, so no totals
        /// from the previous patient remain. It also enables the interval panel and entry button
        /// only for a handle greater than zero. The gridOnly parameter is not read.
        /// </summary>
        public void InitForm(bool gridOnly = true)
        {
            pnlIntervals.Enabled = IsValidPatient(_patientHandle);
            rbAdmission.Visible = Context.Patient.IsInpatient;
            grdPatientIOView.Enabled = pnlIntervals.Enabled;
            btnAddIO.Enabled = pnlIntervals.Enabled;

            grdPatientIOView.DataSource = null;
            grdPatientIOView.MasterTemplate.Templates.Clear();
            grdPatientIOView.Relations.Clear();
            grdPatientIOView.Rows.Clear();

            grdPatientIOView.SummaryRowsBottom.Clear();
            lblTotals.Text = "";

            grdPatientIOView.Refresh();
            cwForm.RefreshGrid();
            UpdateGridText();
        }

        /// <summary>
        /// Sets the grid's overlay text: empty when there are rows, otherwise a message that tells
        /// "no data" apart from "no patient" by the handle.
        /// </summary>
        private void UpdateGridText()
        {
            if (grdPatientIOView.RowCount > 0)
            {
                grdPatientIOView.TableElement.Text = "";
            }
            else
            {
                grdPatientIOView.TableElement.Text = IsValidPatient(_patientHandle)
                    ? "No data found..."
                    : "Patient not selected...";
            }
        }

        /// <summary>
        /// A handle of zero or below means no patient is selected.
        /// </summary>
        bool IsValidPatient(int pt) => pt > 0;

        /// <summary>
        /// A null argument unchecks all four interval buttons. Any other button is checked and the
        /// rest are left as they are.
        /// </summary>
        private void ResetRadioButtons(RadRadioButton rb)
        {
            if (rb == null)
            {
                rb12hrs.CheckState = CheckState.Unchecked;
                rb24hrs.CheckState = CheckState.Unchecked;
                rb8hrs.CheckState = CheckState.Unchecked;
                rbAdmission.CheckState = CheckState.Unchecked;
            }
            else
            {
                rb.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Does nothing while splitPanel1 is collapsed, and the designer starts it collapsed. When
        /// it is expanded, this fetches data and always falls back to the 24-hour window.
        /// DisplayTotals is called directly so the totals are rebuilt even when rb24hrs was already
        /// checked.
        /// </summary>
        public void PopulateGrid(bool Init = false)
        {
            if (Init)
            {
                InitForm();
            }
            if (!this.splitPanel1.Collapsed)
            {
                FetchDataForPatient(_patientHandle);
                rb24hrs.CheckState = CheckState.Checked;
                DisplayTotals(int.Parse((string)rb24hrs.Tag));
                UpdateGridText();
            }
        }

        /// <summary>
        /// Refetches but keeps the interval the user has checked. If ResetRadioButtons(null) left
        /// none checked, no totals are rebuilt.
        /// </summary>
        public void UpdateGrid()
        {
            if (!this.splitPanel1.Collapsed)
            {
                FetchDataForPatient(_patientHandle);
                RadRadioButton c = pnlIntervals.Controls.OfType<RadRadioButton>().FirstOrDefault(r => r.IsChecked);
                if (c != null)
                {
                    DisplayTotals(int.Parse((string) c.Tag));
                    UpdateGridText();
                }
            }
        }

        public void UpdateGridForEncounter()
        {
            cwForm.RefreshGridForEncounter();
        }

        /// <summary>
        /// The start date for the RPC is the patient's admission date. Example: with an admission
        /// date of 3 days ago, entries from that point are requested.
        /// </summary>
        private void FetchDataForPatient(int Patient)
        {
            var x = new ArrayList();
            var gTemp = new RadGridView();
            var admissionIO = new List<string>();

            string eDates;
            try
            {
                eDates = DateFunctions.DateToFMDateStr(Context.Patient.AdmitDate);
            }
            catch
            {
                eDates = DateFunctions.DateToFMDateStr(Context.Session.HostDateTime.AddDays(-30));
            }

            // Each returned string becomes one PatientIO, and the earlier entries are cleared
            // first.
            RpcClient.CallList("BEHOGMY GETPTIO", x, new object[] { Patient, eDates });
            _patientIO.Clear();
            grdPatientIOView.DataSource = null;

            for (int i = 0; i < x.Count; i++)
            {
                _patientIO.Add(PatientIO.GetPatientInput(x[i].ToString()));
            }

            foreach (var io in _patientIO)
            {
                string s = io.CaptureDateExternal;
                admissionIO.Add(s);
            }

            gTemp.DataSource = _patientIO;
            // Reset the current row, to avoid an Argument Exception when reloading the grid
            grdPatientIOView.CurrentRow = null;
            grdPatientIOView.EnableFiltering = true;
            grdPatientIOView.MasterTemplate.EnableFiltering = true;
            grdPatientIOView.EnableCustomFiltering = true;
        }

        public bool isEditing()
        {
            return inEditMode;
        }

        private void grdPatientIOView_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fires for both checking and unchecking. Only the newly checked button recalculates,
        /// using its Tag: "8", "12", "24", or "-1" for Admission.
        /// </summary>
        private void rbInterval_CheckStateChanged(object sender, EventArgs e)
        {
            RadRadioButton r = (RadRadioButton) sender;
            if (r.IsChecked && r.Tag != null)
            {
                DisplayTotals(int.Parse((string) r.Tag));
            }
        }

        /// <summary>
        /// Rows are added by position into colType and colVolume, after the old rows and summary
        /// are cleared. This stops repeated calls from stacking extra rows or summary rows.
        /// </summary>
        private void DisplayTotals(int interval)
        {
            grdPatientIOView.SummaryRowsBottom.Clear();
            lblTotals.Text =  "Totals for " + (interval == -1 ? "Admission" : ("last " + interval + " hours"));
            grdPatientIOView.Rows.Clear();
            grdPatientIOView.Rows.Add("Intake", CalculateTotals(Constants.IOType.Oral, interval));
            grdPatientIOView.Rows.Add("IV Intake", CalculateTotals(Constants.IOType.IV, interval));
            // Output is stored as a negative number so the column Sum gives intake plus IV minus
            // output. Example: 1200 + 500 − 900 gives "Fluid difference: 800".
            grdPatientIOView.Rows.Add("Output", -CalculateTotals(Constants.IOType.Output, interval));
            var item = new GridViewSummaryItem
            {
                Name = "colVolume",
                FormatString = "Fluid difference: {0:n0}",
                Aggregate = GridAggregateFunction.Sum
            };

            GridViewSummaryRowItem template = new GridViewSummaryRowItem();
            template.Add(item);
            grdPatientIOView.SummaryRowsBottom.Add(template);
        }

        private float CalculateDiff()
        {
            return (float) (Convert.ToDecimal(grdPatientIOView.Rows[0].Cells[1].Value.ToString()) +
                            Convert.ToDecimal(grdPatientIOView.Rows[1].Cells[1].Value.ToString()) -
                            Convert.ToDecimal(grdPatientIOView.Rows[2].Cells[1].Value));
        }

        /// <summary>
        /// Adds VolumeML for entries of one type. With hrs of -1, every fetched entry counts, which
        /// means everything since admission or the 30-day fallback.
        /// </summary>
        private float CalculateTotals(Constants.IOType typ, int hrs)
        {
            var totValue = 0.0f;
            var startDate = Context.Session.HostDateTime;
            var endDate = Context.Session.HostDateTime.AddHours(-hrs);
            foreach (var row in _patientIO)
            {
                if (row.Type == typ)
                {
                     // An entry counts when Utilities.HourSpan from the host time to its capture
                     // time is at most hrs. Example: with hrs = 8, an entry whose span is 7 is
                     // added.
                     if (hrs == -1 || Utilities.HourSpan(startDate, row.CaptureDate) <= hrs)
                     {
                         totValue += row.VolumeML;
                     }
                }
            }

            return totValue;
        }

        /// <summary>
        /// Puts a button inside the colVolume summary cell that carries the summary text. All other
        /// cells get their local styles reset, because the grid reuses cell elements and styles
        /// would otherwise carry over.
        /// </summary>
        private void MasterTemplate_ViewCellFormatting(object sender, Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
            if (e.CellElement.ColumnInfo.Name == "colVolume" && e.CellElement is GridSummaryCellElement)
            {
                // Only if it has not been setup before
                if (e.CellElement.Children.Count == 0)
                {
                    RadButtonElement bt = new RadButtonElement();
                    // When the parsed number is not zero, image 1 is used if the text contains "-"
                    // and image 0 otherwise. A balance of zero shows no image.
                    if (e.CellElement.Text.Piece(2, ":").Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator, "").ToIntDef(0) != 0)
                    {
                        var x = e.CellElement.Text.Contains("-") ? 1 : 0;
                        bt.Image = imageList1.Images[x];
                        bt.ImageAlignment = System.Drawing.ContentAlignment.MiddleRight;
                    }
                    
                    bt.Text = e.CellElement.Text;
                    bt.Click += DifferenceButton_Click;
                    e.CellElement.Children.Add(bt);
                }
            }
            else
            {
                e.CellElement.ResetValue(VisualElement.ForeColorProperty, Telerik.WinControls.ValueResetFlags.Local);
                e.CellElement.ResetValue(LightVisualElement.TextAlignmentProperty, Telerik.WinControls.ValueResetFlags.Local);
                e.CellElement.ResetValue(LightVisualElement.ImageAlignmentProperty, Telerik.WinControls.ValueResetFlags.Local);
                e.CellElement.ResetValue(VisualElement.FontProperty, Telerik.WinControls.ValueResetFlags.Local);
            }
        }
        
        /// <summary>
        /// Parses the number back out of the button text with Piece and ToIntDef, which give 0 when
        /// parsing fails. The message then depends only on its sign.
        /// </summary>
        private void DifferenceButton_Click(object sender, EventArgs e)
        {
            var t = "";
            var x = (sender as RadButtonElement).Text.Piece(2, ":").Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator, "").ToIntDef(0);
            if (x < 0)
            {
                t = "The patient has a negative fluid balance.";
            }
            else if (x == 0)
            {
                t = "The patient has a neutral fluid balance.";
            }
            else
            {
                t = "The patient has a positive fluid balance.";
            }

            Utility.ShowInfo(t);
        }


        private void PatientData_Load(object sender, EventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// Opens the entry dialog only when the encounter context can be prepared and the patient
        /// is an inpatient or the encounter location's IEN is in the allowed list. In every other
        /// case, including a failed Prepare, the warning is shown. defType and entryTime are passed
        /// through unchanged.
        /// </summary>
        public void AddIOEntry(int defType = -1, DateTime? entryTime = null)
        {
            if (Context.Encounter.Prepare())
            {
                if (Context.Patient.IsInpatient || allowedEntryLocations.Any(x => x.IEN == Context.Encounter.Location))
                {
                    // While the entry dialog is open, a patient change is held up and REFRESH waits.
                    inEditMode = true;
                    try
                    {
                        IOInputWPF.Execute(this, defType, entryTime);
                    }
                    finally
                    {
                        inEditMode = false;
                    }
                    return;
                }
            }

            Utility.ShowWarning(
                "For data entry, one of the following must be true:\r\n\r\n- Patient is an inpatient\r\n- Encounter context must be set to a hospital location configured for data entry");
        }
        private void btnAddIO_Click(object sender, EventArgs e)
        {
            AddIOEntry();
        }

        /// <summary>
        /// Loads whichever patient the context holds when the form is first shown.
        /// </summary>
        private void PatientData_Shown(object sender, EventArgs e)
        {
            this.setPatient(Context.Patient.Handle);
        }

        private void grdPatientIOView_ContextMenuOpening(object sender, Telerik.WinControls.UI.ContextMenuOpeningEventArgs e)
        {
            e.ContextMenu = cmGridTotals.DropDown;
        }

        private void mnuGridTotalRefresh_Click(object sender, EventArgs e)
        {
            this.PopulateGrid();
        }

        private static string AppVersion()
        {
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            return $"v{v}";
        }

        /// <summary>
        /// The settings button starts hidden. A left click with exactly Ctrl+Alt held toggles it,
        /// and any other modifier mix is ignored.
        /// </summary>
        private void tsApp_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && ModifierKeys == (Keys.Control | Keys.Alt))
            {
                tsbSettings.Visible = !tsbSettings.Visible;
            }
        }

        private void tsbSettings_Click(object sender, EventArgs e)
        {
            UserSettingsContainer.Execute(this);
        }

        private void rbhrs_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
        {
            e.ToolTipText = "Times are in relationship to inpatient admission\r\nand only applicable to inpatients.";
        }
    }
}
