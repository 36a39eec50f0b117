/*
 * Shows one patient's intake, IV intake, output and balance volumes as a four-row grid of time
 * columns, plus a chart of one selected row, with totals for the chosen range and for the last 24
 * hours. A choice in the clinical range list goes through ClinicalRangeChange to LoadGrid.
 * LoadGrid fetches entries over RPC into _patientData, fills the totals grid, then passes them to
 * BuildGridData. One of three builders fills the shared ColumnHeaders and DataPoints, where the
 * row index equals the entry type (0 intake, 1 IV intake, 2 output, 3 balance), and the grid cells
 * are made from them. Clicking a row sets SelectedRow, which refills selectedList, the chart's
 * data source, and calls PlotData. The cell context menu reads DataPoints to offer add, edit and
 * entered-in-error actions, and each change that succeeds reruns ClinicalRangeChange so grid,
 * totals and chart are rebuilt from fresh data.
 */
using RENSAVIO.Common.Domains;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RENSAVIO.Common;
using VueCentric = RENSAVIO.Common.VueCentric;

namespace BEHInputOutput.Views
{
    /// <summary>
    /// Implements the Chart View for BEH Fluids
    /// </summary>
    public partial class ChartFormWF : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// In memory data model used to represent the Grid and Chart.
        /// </summary>
        DataTable dt;
        /// <summary>
        /// Represents which entry set has been selected based on row, or different types of input/output.
        /// </summary>
        private int FSelectedRow;
        /// <summary>
        /// Patient data context passed in when the view is created.
        /// </summary>
        private PatientData pd;
        /// <summary>
        /// Options used when preparing the encounter context before editing.
        /// </summary>
        private const CSS_Encounter.TxOptionFlags EncounterPrepareFlags = (CSS_Encounter.TxOptionFlags)16;

        /// <summary>
        /// Container released in Dispose; holds the designer-created components that need disposing
        /// with the control.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlData;
        /// <summary>
        /// Main grid with four rows (intake, IV intake, output, balance) and one column per entry
        /// in ColumnHeaders. Its row and column indexes match DataPoints, and the click, tooltip
        /// and context-menu handlers rely on that match.
        /// </summary>
        private Telerik.WinControls.UI.RadGridView grdData;
        private System.Windows.Forms.Panel pnlType;
        /// <summary>
        /// Row labels bound to dataTypes. A click on one of its rows is mapped onto the grdData row
        /// with the same index.
        /// </summary>
        private Telerik.WinControls.UI.RadGridView grdType;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Panel pnlChart;
        private System.Windows.Forms.Panel pnlBottomLeft;
        private Telerik.WinControls.UI.RadPanel pnlDates;
        /// <summary>
        /// Clinical range list. Its selected ListDateType drives ClinicalRangeChange, and a
        /// SelectedIndex below 3 (the 8-hour, 12-hour and 24-hour choices in list order) is what
        /// allows the sparse-grid option.
        /// </summary>
        private System.Windows.Forms.ListBox lstDates;
        private Telerik.WinControls.UI.RadPanel pnlChartOptions;
        private Telerik.WinControls.UI.RadCheckBox cbChartValues;
        private Telerik.WinControls.UI.RadCheckBox cbChart3D;
        private Telerik.WinControls.UI.RadCheckBox cbChartGrid;
        /// <summary>
        /// Chart bound to selectedList. PlotData rebinds it and expects a series named "Volume".
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.Chart cht;
        /// <summary>
        /// Context menu for grdData cells, rebuilt each time it opens: the add item, a separator,
        /// then edit and EIE items at positions 2 and 3.
        /// </summary>
        private Telerik.WinControls.UI.RadContextMenu mnuCell;
        private Telerik.WinControls.UI.RadMenuItem mnuEdit;
        private Telerik.WinControls.UI.RadMenuItem mnuEIE;
        /// <summary>
        /// With grouping on, when this is checked or disabled only time slots that hold entries get
        /// columns; otherwise every slot in the range gets one.
        /// </summary>
        private Telerik.WinControls.UI.RadCheckBox cbSparseGrid;
        /// <summary>
        /// Grouping toggle. When it is off, there is one column per distinct capture minute, plus
        /// extra columns when several entries of the same type share that minute.
        /// </summary>
        private Telerik.WinControls.UI.RadToggleSwitch tsGridGrouping;
        private Telerik.WinControls.UI.RadPanel pnlGridOptions;
        private System.Windows.Forms.Panel pnlTotals;
        /// <summary>
        /// Totals grid with four rows in the same order as grdData. Column 0 holds the clinical
        /// range totals and column 1 the last-24-hour totals.
        /// </summary>
        private Telerik.WinControls.UI.RadGridView grdTotals;
        private Telerik.WinControls.RootRadElement object_a6dbb5f3_088d_41b9_9c81_7af08532f3ea;
        private Telerik.WinControls.UI.RadCheckBox cbChartZoom;
        private Telerik.WinControls.RadThemeManager radThemeManager1;
        private Telerik.WinControls.RootRadElement object_c3e3d2b7_3d16_478b_bc75_4cddc954d47d;
        /// <summary>
        /// Holds the interval radio buttons. BuildGridData reads the Tag of the checked button as
        /// the interval length in minutes.
        /// </summary>
        private Telerik.WinControls.UI.RadGroupBox pnlGridInterval;
        /// <summary>
        /// Interval choice. RefreshFormWithUserSettings checks this button as the fallback when no
        /// button's Tag matches the saved interval.
        /// </summary>
        private Telerik.WinControls.UI.RadRadioButton rbGridInterval60;
        private Telerik.WinControls.UI.RadRadioButton rbGridInterval30;
        private Telerik.WinControls.UI.RadRadioButton rbGridInterval10;
        private Telerik.WinControls.UI.RadPanel pnlHideEmpty;
        private Telerik.WinControls.UI.RadSplitContainer scBottomLeft;
        private Telerik.WinControls.UI.SplitPanel splCriteriaRangePane;
        private Telerik.WinControls.UI.SplitPanel splChartOptionsPane;
        private Telerik.WinControls.UI.RadPanel pnlChartGroup;
        private Telerik.WinControls.UI.RadPanel pnlCriteriaRange;
        private Telerik.WinControls.UI.RadMenuItem mnuAdd;
        private Telerik.WinControls.UI.RadMenuSeparatorItem mnuSeparator;
        /// <summary>
        /// Shown in place of the chart whenever selectedList is empty. PlotData and ResetChartForm
        /// keep its visibility opposite to the chart's.
        /// </summary>
        private System.Windows.Forms.Label lblNoChartData;
        private Telerik.WinControls.UI.RadContextMenu mnuCellType;
        private Telerik.WinControls.UI.RadMenuItem mnuAddType;
        private System.Windows.Forms.ToolStrip tsApp;
        private System.Windows.Forms.ToolStripTextBox tsAppInfo;
        private System.Windows.Forms.ToolStripButton tsbSettings;
        private System.Windows.Forms.Panel pnlHeader;
        /// <summary>
        /// Shows the start and end of the loaded range. It is cleared before every reload and set
        /// by UpdateCriticalRangeBanner.
        /// </summary>
        private System.Windows.Forms.Label lblClinicalRangeBanner;
        private System.Windows.Forms.Panel pnlToolStrip;
        /// <summary>
        /// Right-click menu of the range panel. Its only item makes the control forget the user's
        /// chosen range.
        /// </summary>
        private Telerik.WinControls.UI.RadContextMenu mnuCR;
        private Telerik.WinControls.UI.RadMenuItem mnuCRResetDefault;

        /// <summary>
        /// Determines if the given user has the ability to edit IO entered by them or others.
        /// </summary>
        public bool SuperUserEditKey { get; set; }
        /// <summary>
        /// Supports actions necessary for grouping and displaying results for Multiple entry on certain dates
        /// </summary>
        private System.ComponentModel.BindingList<DataModels.ListDateType> _dateTypeList = new System.ComponentModel.BindingList<DataModels.ListDateType>();
        /// <summary>
        /// Supports display to user by removing disabled options such as 'Encounter' if user not logged into an encouonter.
        /// </summary>
        private System.ComponentModel.BindingList<DataModels.ListDateType> _bDateTypeList = new System.ComponentModel.BindingList<DataModels.ListDateType>();
        /// <summary>
        /// In memory Dictionary collection used to track information for each Grid Cell
        /// </summary>
        Dictionary<string, DataModels.PatientIO> gridObjects = new Dictionary<string, DataModels.PatientIO>();
        /// <summary>
        /// Generic data structure for adding individual items into the Chart.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<DataModels.ChartIO> selectedList = new System.Collections.ObjectModel.ObservableCollection<DataModels.ChartIO>();
        /// <summary>
        /// Used to store the list of allowed input/output data type names.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<DataModels.IODataType> dataTypes = new System.Collections.ObjectModel.ObservableCollection<DataModels.IODataType>();
        /// <summary>
        /// Raw, flat list of Patient Input/Output entries in the database that has been retrieved.
        /// </summary>
        private List<DataModels.PatientIO> _patientData = new List<DataModels.PatientIO>();
        /// <summary>
        /// Used to determine if the system should prompt the user for confirmation before showing all dates in the grid.
        /// </summary>
        private bool allowLoadingManyColumns;
        /// <summary>
        /// Collection of data points based on the grid. 1st collection (index 0) is the row, 2nd collection (index 0) is the column in that row. (e.g. DataPoints[0][0] represents first row / columns, index [1][2] represents the second row third column.
        /// </summary>
        private List<List<DataModels.GridDataPoint>> DataPoints = new List<List<DataModels.GridDataPoint>>();
        /// <summary>
        /// List of headers to use for columns in the grid.
        /// </summary>
        private List<string> ColumnHeaders = new List<string>();
        /// <summary>
        /// Used to preserve the horizontal scrollbar position when refreshing columns.
        /// </summary>
        private Int32 horizontalScrollbarPosition = -1;
        /// <summary>
        /// Last known Patient IEN used when displaying data. This is compared against the current value of the patient
        /// to determine if the grid needs to be scrolled to a certain position. If this value is updated
        /// </summary>
        private Int32 lastPatientIEN;
        /// <summary>
        /// Gets or sets the clinical range inpatient default.
        /// </summary>
        string ClinicalRangeInpatientDefault { get; set; } = "Admission";
        /// <summary>
        /// Gets or sets the clinical range outpatient default.
        /// </summary>
        string ClinicalRangeOutpatientDefault { get; set; } = "Today (Last 24hrs)";
        /// <summary>
        /// Gets or sets the user selected clinical range.
        /// </summary>
        string UserSelectedClinicalRange { get; set; } = string.Empty;
        /// <summary>
        /// Determines if one or Multiple entries for the same day are grouped into single entry results.
        /// </summary>
        bool GroupingEnabled { get; set; } = true;

        /// <summary>
        /// Represents the Annotation object on the Chart. (legacy property needed by the Chart object, renders in the Chart UI)
        /// </summary>
        System.Windows.Forms.DataVisualization.Charting.TextAnnotation annon = new System.Windows.Forms.DataVisualization.Charting.TextAnnotation();

        /// <summary>
        /// True until the constructor finishes. It stops the interval radio handler and
        /// RefreshFormWithUserSettings from reloading data while the controls are still being set
        /// up.
        /// </summary>
        private Boolean insideInit { get; set; } = true;

        /// <summary>
        /// The handle must be a PatientData, because the "as" cast otherwise leaves pd null and
        /// RefreshFormWithUserSettings reads pd.CurrentUserSettings before the constructor ends.
        /// </summary>
        public ChartFormWF(object hdl)
        {
            // Must run first, because every later line touches the controls it creates.
            this.InitializeComponent();

            //Store reference to context based on passed in object (i.e. handle)
            pd = hdl as PatientData;
            //Add Combo box choices to dictionary of values
            _dateTypeList.Add(new DataModels.ListDateType("H8", "Last 8 hrs", false));
            // ClinicalRangeChange reads a qualifier that starts with H as a number of hours back
            // from now, so H12 loads the last 12 hours.
            _dateTypeList.Add(new DataModels.ListDateType("H12", "Last 12 hrs", false));
            // Qualifier "1" is a day count, so this choice goes back one day from now; "8" below
            // goes back eight days.
            _dateTypeList.Add(new DataModels.ListDateType("1", "Today (Last 24hrs)", false));
            _dateTypeList.Add(new DataModels.ListDateType("8", "One Week", false));
            // Admission is marked disabled for outpatients. Disabled choices are filtered out of
            // _bDateTypeList, and ResetCriteriaRange sets this flag again for each patient.
            _dateTypeList.Add(new DataModels.ListDateType("A", "Admission", !VueCentric.Context.Patient.IsInpatient));
            // Encounter loads the visit's date range, but only when the encounter context is
            // prepared.
            _dateTypeList.Add(new DataModels.ListDateType("E", "Encounter", false));
            // S loads nothing by itself. ClinicalRangeChange opens a date dialog and appends a U
            // choice that holds the picked dates.
            _dateTypeList.Add(new DataModels.ListDateType("S", "Date Range", false));
            lstDates.DisplayMember = "Description";
            // _bDateTypeList is built here, but the list stays bound to the full _dateTypeList
            // until ResetCriteriaRange rebinds it to the filtered list.
            _bDateTypeList = _dateTypeList.Where((ListDateType) => !ListDateType.Disabled).ToBindingList();
            lstDates.DataSource = _dateTypeList;
            //Ensures that the user doesn't have useless data being shown in the lists.
            lstDates.SelectedItem = null;
            //This BINDS to the grid
            dataTypes.Add(new DataModels.IODataType() { Type = "Intake" });
            // Order matters: each type's index here is the grid row, the DataPoints row and the
            // numeric entry type, and SelectedRow reads dataTypes[value].Type as the chart legend.
            dataTypes.Add(new DataModels.IODataType() { Type = "IV Intake" });
            dataTypes.Add(new DataModels.IODataType() { Type = "Output" });
            dataTypes.Add(new DataModels.IODataType() { Type = "Balance" });
            // Binding the four types gives grdType four row labels that line up with the grdData
            // rows.
            grdType.DataSource = dataTypes; grdType.Columns[0].TextAlignment = ContentAlignment.MiddleCenter;
            grdData.MasterTemplate.BestFitColumns();
            // No current row, so nothing looks selected before data loads; a click sets one later.
            grdType.CurrentRow = null;
            // The totals grid gets four unbound rows for intake, IV intake, output and balance.
            // PopulateClinicalRangeCells and PopulateLast24HoursCells index rows 0 to 3 directly.
            for (Int32 i = 0; i < 4; i++)
            {
                grdTotals.Rows.AddNew();
            }

            grdTotals.CurrentRow = null;
            //Ensure the series data matches the poperty in the grid.
            gridObjects.Clear();
            // The chart draws whatever is in selectedList each time PlotData calls DataBind. The
            // field is only cleared and refilled, never replaced, so this binding stays valid.
            cht.DataSource = selectedList;
            //Determines if the given user has the ability to edit IO entered by them or others.
            SuperUserEditKey = VueCentric.Context.User.HasKey("BEHOZGMY EDIT");

            //Apply Persisted settings
            RefreshFormWithUserSettings();
            tsAppInfo.ToolTipText = Constants.AppVersion();
            // From here on, interval changes and settings refreshes may trigger reloads.
            insideInit = false;
        }
        /// <summary>
        /// Enables or disables the top and bottom panels of the form.
        /// </summary>
        public void EnableForm(bool enabled = true)
        {
            pnlBottom.Enabled = enabled;
            pnlTop.Enabled = enabled;
        }
        /// <summary>
        /// Start and stop dates (FM format, separated by '^') of the range currently loaded into the grid.
        /// </summary>
        string SelectedDateRange { get; set; }
        /// <summary>
        /// Represent the given selected row for which to graph.
        /// </summary>
        Int32 SelectedRow
        {
            get
            {
                return this.FSelectedRow;
            }
            set
            {
                this.FSelectedRow = value;
                // DataPoints holds four rows after any BuildGridData call and none before the
                // first load, so valid values are 0 to 3 once data has loaded.
                if (value >= this.DataPoints.Count)
                {
                    throw new IndexOutOfRangeException(string.Format("Row '{0}' has no representation in the in-memory model", value));
                }
                //Clear the chart data
                this.selectedList.Clear();
                string str;

                // The balance row has no entries of its own, so its chart points are rebuilt from
                // the grid cells. Each non-zero balance cell becomes a made-up PatientIO whose
                // time comes from the column header, and the chart uses that wrapper's
                // AggregateVolume.
                if (value == 3)
                {
                    foreach (Telerik.WinControls.UI.GridViewDataColumn r in grdData.Columns)
                    {
                        Double colValue = System.Convert.ToDouble(grdData.Rows[3].Cells[r.Index].Value);
                        if (colValue != 0)
                        {
                            // The chart time comes from the column header text, because balance
                            // cells carry no capture date.
                            DateTime dtC = DateTime.Parse(r.HeaderText);
                            var dt = new DataModels.GridDataPoint(
                                new DataModels.PatientIO
                                {
                                    CaptureDate = dtC,
                                    VolumeML = (float)colValue,
                                });
                            this.selectedList.Add(new DataModels.ChartIO { ChartDate = dtC, Volume = dt.AggregateVolume, Group = dt });
                        }
                    }
                }
                else
                {
                    // For the other rows, each non-empty, non-zero point is charted at its first
                    // entry's capture time cut to the whole hour. With 10- or 30-minute intervals,
                    // several columns can therefore land on the same chart hour.
                    foreach (var itm in this.DataPoints[this.FSelectedRow])
                    {
                        if (itm != null && (itm.AggregateVolume != 0))
                        {
                            var cv = itm.IO[0].CaptureDate;
                            var dt = new DateTime(cv.Year, cv.Month, cv.Day, cv.Hour, 0, 0);
                            this.selectedList.Add(new DataModels.ChartIO { ChartDate = dt, Volume = itm.AggregateVolume, Group = itm });
                        }

                    }
                }
                // dataTypes follows the row order, so the legend text is the type name of the
                // clicked row.
                str = dataTypes[value].Type;
                //Plots the time --vs-- volume data in the chart.
                PlotData(selectedList, str);
            }
        }
        /// <summary>
        /// Resets necessary variables to disable the form when no patients are selected.
        /// </summary>
        public void ResetChartForm()
        {
            // Range defaults arrive as one string split on MFunctions.U. Piece 1 becomes the
            // inpatient default description and piece 2 the outpatient one; ResetCriteriaRange
            // matches both later against the list text.
            // A default the user saved (RefreshFormWithUserSettings) stays.
            String ClinicalRangeDefaults = VueCentric.RpcClient.CallString("BEHOGMY GETCRDEF");
            if (pd.CurrentUserSettings.DefaultInpatientClinicalRange.IsNullOrWhiteSpace())
                ClinicalRangeInpatientDefault = ClinicalRangeDefaults.Piece(MFunctions.U, 1);
            if (pd.CurrentUserSettings.DefaultOutpatientClinicalRange.IsNullOrWhiteSpace())
                ClinicalRangeOutpatientDefault = ClinicalRangeDefaults.Piece(MFunctions.U, 2);
            // LoadGrid calls this before fetching, so a load that returns nothing leaves an empty
            // grid rather than the previous data.
            this._patientData.Clear();
            this.grdData.Columns.Clear();
            this.grdData.Rows.Clear();
            this.selectedList.Clear();
            // The rows are cleared and four fresh ones added, so the totals indexes 0 to 3 stay
            // valid for the Populate methods.
            this.grdTotals.Rows.Clear();
            for (Int32 i = 0; i < 4; i++)
            {
                this.grdTotals.Rows.AddNew();
            }
            this.grdTotals.CurrentRow = null;
            this.PlotData(this.selectedList, "");
            // Here grdTotals follows grdType's enabled state; LoadGrid later sets it from whether
            // grdData has any columns.
            this.grdTotals.Enabled = this.grdType.Enabled;
            this.gridObjects.Clear();
            //Reset the Zoom on X axis
            this.cht.ChartAreas[0].AxisX.ScaleView.ZoomReset();
            //Ensure the series data matches the poperty in the grid.
            this.cht.Visible = this.selectedList.Count > 0;
            this.lblNoChartData.Visible = !this.cht.Visible;
        }
        /// <summary>
        /// Re-loads the Grid when user toggles the Sparse table display
        /// </summary>
        private void cbSparseGrid_ToggleStateChanged(object sender, Telerik.WinControls.UI.StateChangedEventArgs args)
        {
            // With the sparse-grid option checked, range changing easy and has finely
            // grained control, -allow- loading large amounts of columns. The user is still
            // prompted.
            // With the sparse-grid disabled, range changing only offerring large
            // jumps is is given a -dissallow- value of loading large amounts of columns.
            // The user is -not- prompted to accept a large amount of columns (since
            // this option is disabled anyway.

            if (lstDates.SelectedIndex == -1)
                return;

            // The flag is set only around this reload, and finally clears it even if loading
            // throws, so every other reload path keeps the no-prompt behaviour.
            this.allowLoadingManyColumns = true;
            try
            {
                this.ClinicalRangeChange(lstDates);
            }
            finally
            {
                this.allowLoadingManyColumns = false;
            }
        }

        /// <summary>
        /// Empties the chart and, through PlotData, shows the no-data label instead. Used before
        /// the cell menu opens.
        /// </summary>
        void ClearChart()
        {
            this.selectedList.Clear();
            this.PlotData(this.selectedList, "");
        }

        //Used to set the clinical range
        private void lstDates_Click(object sender, EventArgs e)
        {
            ListBox LB = (ListBox)sender;
            // The sparse option applies only to the first three choices (8, 12 and 24 hours).
            // Longer ranges always get the sparse layout, because BuildGridData treats a disabled
            // checkbox as sparse.
            if (tsGridGrouping.Value)
            {
                cbSparseGrid.Enabled = LB.SelectedIndex < 3;
            }
            cbSparseGrid.Enabled = cbSparseGrid.Enabled && LB.SelectedIndex < 3;
            // With no patient, the choice is not remembered and nothing loads.
            if (VueCentric.Context.Patient.Handle == 0) { return; }
            DataModels.ListDateType selObj = (DataModels.ListDateType)LB.SelectedItem;
            if (selObj == null) { return; }
            // Remembering the description lets ResetCriteriaRange restore this choice for the next
            // patient when the persist-range user setting is on.
            this.UserSelectedClinicalRange = selObj.Description;
            ClinicalRangeChange(sender);
        }

        /// <summary>
        /// Turns the selected choice into FM start and end strings and calls LoadGrid. Every reload
        /// in this control goes through here, so sender must be a ListBox whose SelectedItem is a
        /// ListDateType.
        /// </summary>
        void ClinicalRangeChange(object sender)
        {
            //Use whatever ListBox object is sent as event arg, to determine what the user has selected as the date range to view.
            DataModels.ListDateType selectedDateRange = (DataModels.ListDateType)((ListBox)sender).SelectedItem;
            // end is now, in FM form; the relative ranges count back from it.
            string end = DateFunctions.FMDateToFMDateStr(VueCentric.Context.FMNow);
            // Cleared first, so a cancelled dialog or an unprepared encounter leaves no old range
            // showing.
            lblClinicalRangeBanner.Text = String.Empty;
            //If user specifies a stardate/end date range..
            if (selectedDateRange.Qualifier == "S")
            {
                string startDate = "";
                string endDate = "";
                // On cancel the remembered range is dropped and nothing loads, so the grid keeps
                // its previous contents.
                bool okayPushed = DateRangeDialog.Execute(ref startDate, ref endDate);
                if (okayPushed)
                {
                    // The picked range becomes a new U choice, labelled with both dates, that can
                    // be selected again later without the dialog.
                    DataModels.ListDateType dt =
                         new DataModels.ListDateType(
                             "U",
                             DateFunctions.FormatFMDateTimeStr("dd-MMM-yyyy", startDate) + " to " + DateFunctions.FormatFMDateTimeStr("dd-MMM-yyyy", endDate),
                             false);

                    // The dialog dates are widened to whole days: the FM time after the dot
                    // becomes .0000 for the start and .2359 for the end, so two picked dates cover
                    // midnight through 23:59.
                    startDate = startDate.Piece(".", 1) + ".0000";
                    endDate = endDate.Piece(".", 1) + ".2359";
                    dt.Start_Stop_Dates = startDate + "^" + endDate;
                    // It is added to _dateTypeList; ResetCriteriaRange(true) rebuilds the filtered
                    // list with it and selects it as the last item.
                    _dateTypeList.Add(dt);
                    UserSelectedClinicalRange = dt.Description;
                    this.ResetCriteriaRange(true);
                    this.LoadGrid(startDate, endDate);
                }
                else
                {
                    UserSelectedClinicalRange = string.Empty;
                }
            }
            else if (selectedDateRange.Qualifier == "A") //Admission date to now
            {
                try
                {
                    // Runs from the admit date to now. Any exception from building or loading this
                    // range clears the status and is shown to the user as a warning.
                    this.LoadGrid(DateFunctions.DateToFMDateStr(VueCentric.Context.Patient.AdmitDate), end);
                }
                catch (Exception ex)
                {
                    VueCentric.Context.SetStatus("");
                    Utility.ShowWarning(ex.Message, "Admission");
                }
            }
            else if (selectedDateRange.Qualifier == "E") //All dates in visit / encounter
            {
                if (VueCentric.Context.Encounter.Prepared)
                {
                    // The visit's range arrives as start and stop FM dates split by MFunctions.U.
                    // Both are converted to DateTime and back to FM strings before loading.
                    string VisitDate = VueCentric.RpcClient.CallString("BEHOGMY GIDTRNG", VueCentric.Context.Patient.Handle, VueCentric.Context.Encounter.VisitStr);
                    DateTime startDate = DateFunctions.FMDateStrToDate(VisitDate.Piece(MFunctions.U, 1));
                    DateTime stopDate = DateFunctions.FMDateStrToDate(VisitDate.Piece(MFunctions.U, 2));
                    this.LoadGrid(DateFunctions.DateToFMDateStr(startDate), DateFunctions.DateToFMDateStr(stopDate));
                }
                else if (VueCentric.Context.Patient.Handle > 0)
                {
                    // Shows only a status message; nothing is loaded.
                    VueCentric.Context.SetStatus("The Encounter Context has not been prepared.");
                }
            }
            else if (selectedDateRange.Qualifier == "U")
            {
                // A custom range keeps its FM start and end in Start_Stop_Dates, set when the
                // dialog created the choice.
                this.LoadGrid(selectedDateRange.Start_Stop_Dates.Piece(MFunctions.U, 1),
                    selectedDateRange.Start_Stop_Dates.Piece(MFunctions.U, 2));
            }
            else if (selectedDateRange.Qualifier.Substring(0, 1) == "H")
            {
                // The H is stripped and the rest parsed: H8 gives 8, so the range is the 8 hours
                // before now. A number that cannot be parsed gives 0 through ToIntDef, an empty
                // range ending now.
                Int32 hrs = (selectedDateRange.Qualifier.Remove(0, 1)).ToIntDef(0);
                DateTime start = DateFunctions.FMDateStrToDate(end);
                LoadGrid(DateFunctions.DateToFMDateStr(start.AddHours(-hrs)), end);
            }
            else //Get today.
            {
                // The remaining qualifiers are day counts: "1" goes back 24 hours and "8" eight
                // days. A non-numeric qualifier gives 0 days.
                Int32 days = (selectedDateRange.Qualifier).ToIntDef(0);

                DateTime start = DateFunctions.FMDateStrToDate(end);
                LoadGrid(DateFunctions.DateToFMDateStr(start.AddDays(-days)), end);
            }
        }
        /// <summary>
        /// Render grid with given range.
        /// Note the dates are in FM format, e.g. Date1 = 3181018, Date2 = 3190117
        /// </summary>
        void LoadGrid(string Date1, string Date2)
        {
            VueCentric.Context.SetStatus("Retrieving I/O data for grid...");
            // The horizontal scroll position is kept only when the same patient is reloaded; for a
            // new patient, -1 means the grid starts unscrolled.
            Boolean samePatient = lastPatientIEN == VueCentric.Context.Patient.Handle;
            lastPatientIEN = VueCentric.Context.Patient.Handle;

            horizontalScrollbarPosition = samePatient ?
                                          grdData.TableElement.HScrollBar.Value :
                                          -1;

            #region Prepare CritRange Banner
            // Start and end are parsed once and reused for the banner, the sparse-grid threshold
            // and the all-hours column count.
            DateTime dtStart = DateFunctions.FMDateStrToDate(Date1);
            DateTime dtEnd = DateFunctions.FMDateStrToDate(Date2);
            // Receives one text line per I/O entry from the RPC; PatientIO.GetPatientInput parses
            // each line.
            ArrayList lst = new ArrayList();
            UpdateCriticalRangeBanner(dtStart, dtEnd);
            #endregion
            // Gets patient data via an RPC call, and adds it to a DataModels.PatientInput object.
            // Clear grid/form such that when no patient is chosen, the grid/form are in a default state.
            ResetChartForm();
            // SelectedDateRange keeps the FM range for the legend-click detail report in
            // cht_MouseUp.
            SelectedDateRange = Date1 + MFunctions.U + Date2;

            // Fetches this patient's entries between the two FM dates.
            VueCentric.RpcClient.CallList("BEHOGMY GETPTIO", lst,
                 VueCentric.Context.Patient.Handle, Date1, Date2);
            // Populate the "last 24 hours" totals
            PopulateLast24HoursCells();

            // Parse the given patient I/O data.
            this._patientData.Clear();
            // _patientData is rebuilt from the raw lines. PopulateClinicalRangeCells and
            // BuildGridData both read this list, so it must be filled first.
            for (Int32 x = 0; x < lst.Count; x++)
            {
                this._patientData.Add(DataModels.PatientIO.GetPatientInput(lst[x].ToString()));
            }

            // Populate the "selected date range" totals once
            // the patient data has been retrieved.
            PopulateClinicalRangeCells();

            double ClinicalRangeHours = (dtEnd - dtStart).TotalHours;
            // The threshold is 200 hours: a ten-day range (240 hours) exceeds it and a 24-hour
            // range does not. It applies only while the sparse option is enabled and unchecked.
            if (ClinicalRangeHours > 200 && cbSparseGrid.Enabled && !cbSparseGrid.Checked)
            {
                if (!allowLoadingManyColumns)
                {
                    // Cannot -allow- loading many columns, just enable
                    // the behaviour without confirming.
                    cbSparseGrid.Checked = true;

                }

                else if (MessageService.Ask(string.Format("The selected range includes {0:###,###,###} hours of data.\n\n", ClinicalRangeHours) +
                    "Are you sure you want to show all columns? This could take a while.", QuestionType.YesNo, null, false) != InteractionResult.Yes)
                {
                    // -Allow- loading many columns, but prompt the user.
                    // Negative: turn Sparse-grid display on.
                    cbSparseGrid.Checked = true;
                }
            }

            // Procede to build data for the grid.
            this.BuildGridData(this._patientData, dtStart, dtEnd);

            // Build grid elements based on the inmemory collections of data
            using (grdData.DeferRefresh())
            {
                // Columns and rows are rebuilt inside DeferRefresh, so the grid redraws once at
                // the end.
                grdData.Columns.Clear();
                grdData.Rows.Clear();
                // One text column per header. The three-part format string adds thousands
                // separators and leaves zero blank: 1500 shows as "1,500", -250 as "-250", and 0
                // as an empty cell.
                for (Int32 i = 0; i < this.ColumnHeaders.Count; i++)
                {
                    var columnHeaderText = this.ColumnHeaders[i];
                    var colns = grdData.MasterTemplate.Columns;
                    var txtCol = new Telerik.WinControls.UI.GridViewTextBoxColumn();
                    txtCol.HeaderText = columnHeaderText;
                    txtCol.Name = "IOColumn" + i.ToString();
                    txtCol.FieldName = "AggregateVolume";
                    txtCol.FormatString = "{0:###,###;-###,###;}";
                    txtCol.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    colns.Add((txtCol));
                }
                // Rows are added in DataPoints order, so grid row i is DataPoints[i], and each
                // non-null cell Value is that GridDataPoint object.
                foreach (var rw in DataPoints)
                {
                    var row = grdData.Rows.AddNew();
                    for (Int32 i = 0; i < rw.Count; i++)
                    {
                        if (rw[i] != null)
                        {
                            row.Cells[i].Value = rw[i];
                        }
                    }
                }

                // Create a Totals row from the in-memory data points.
                // The formula is Intake + IV-Intake - Output = Total.
                Double GetValue(Int32 ridx, Int32 cidx)
                {
                    // Empty slots count as zero, so a balance can still be worked out for columns
                    // where only some types have entries.
                    var value = this.DataPoints[ridx][cidx];
                    return (value == null) ? 0.00 : value.AggregateVolume;
                }

                // The balance cell is written only for columns with some non-zero value, so
                // all-empty columns stay blank. Example: intake 500, IV intake 250 and output 300
                // give 500 + 250 - 300 = 450, and a column with only output 200 gives -200.
                for (Int32 i = 0; i < this.grdData.Columns.Count; i++)
                {
                    if ((GetValue(0, i) != 0.00) || (GetValue(1, i) != 0.00) || (GetValue(2, i) != 0.00))
                    {
                        // at least one entry in this data column is non-zero,
                        // include the data in the totals row.
                        grdData.Rows[3].Cells[i].Value =
                            GetValue(0, i) + GetValue(1, i) - GetValue(2, i);
                    }
                }
                // No current row, so no row looks selected and the chart is not tied to an old
                // row.
                grdData.CurrentRow = null;
                grdData.MasterTemplate.BestFitColumns();

            }

            if (horizontalScrollbarPosition != -1)
            {
                // The earlier scroll offset is restored, capped at the new maximum because the
                // reloaded grid may be narrower.
                grdData.TableElement.HScrollBar.Value = Math.Min(horizontalScrollbarPosition, grdData.TableElement.HScrollBar.Maximum);
                grdData.Update();
            }

            // With no columns, both grids are disabled. This happens for a range with no entries
            // in sparse or ungrouped mode; the all-hours layout always has at least one column.
            grdData.Enabled = (grdData.Columns.Count > 0);
            grdTotals.Enabled = grdData.Enabled;

            // The gridline state is applied again after every load, taken from the checkbox.
            AdjustChartGridLines(cbChartGrid.Checked);
            VueCentric.Context.SetStatus("");
        }
        /// <summary>
        /// Update the CritRangeBanner to match the Start And Stop Date boundries
        /// </summary>
        void UpdateCriticalRangeBanner(DateTime dtStart, DateTime dtEnd)
        {
            // Both ends use the same pattern with weekday and a 24-hour clock.
            lblClinicalRangeBanner.Text = " " + dtStart.ToString("ddd, dd MMM yyy HH:mm") + " - " + dtEnd.ToString("ddd, dd MMM yyy HH:mm");
        }
        /// <summary>
        /// Populates the Last 24 Hours column of the Totals panel.
        /// </summary>
        void PopulateLast24HoursCells()
        {
            // Makes its own RPC for the 24 hours before now, separate from the selected range, so
            // this column stays the same whichever range is loaded.
            ArrayList lst = new ArrayList();
            List<DataModels.PatientIO> uL24Hours = new List<DataModels.PatientIO>();
            var end = DateFunctions.FMDateToFMDateStr(VueCentric.Context.FMNow);
            VueCentric.RpcClient.CallList("BEHOGMY GETPTIO", lst,
                 VueCentric.Context.Patient.Handle, DateFunctions.DateToFMDateStr(DateFunctions.FMDateStrToDate(end).AddHours(-24)), end);
            for (Int32 x = 0; x < lst.Count; x++)
            {
                uL24Hours.Add(DataModels.PatientIO.GetPatientInput(lst[x].ToString()));
            }

            // Rows 0 to 2 each sum VolumeML over the entries whose numeric type equals the row
            // index. Example: two intake entries of 200 and 150 put 350 in row 0.
            for (Int32 x = 0; x < 3; x++)
            {
                double c = 0.00;
                foreach (DataModels.PatientIO pd in uL24Hours)
                {
                    if ((Int32)pd.Type == x)
                    {
                        c += pd.VolumeML;
                    }
                }
                grdTotals.Rows[x].Cells[1].Value = c;
            }
            // The balance is intake plus IV intake minus output, for example 350 + 100 - 300 =
            // 150.
            grdTotals.Rows[3].Cells[1].Value = Convert.ToDecimal(grdTotals.Rows[0].Cells[1].Value) + Convert.ToDecimal(grdTotals.Rows[1].Cells[1].Value) - Convert.ToDecimal(grdTotals.Rows[2].Cells[1].Value);
        }

        /// <summary>
        /// Populates the Clinical Range column of the Totals panel.
        /// </summary>
        void PopulateClinicalRangeCells()
        {
            // Same per-type sum as the 24-hour column, but over _patientData, so it covers exactly
            // the loaded range. LoadGrid must fill _patientData before calling this.
            for (Int32 x = 0; x < 3; x++)
            {
                double c = 0.00;
                foreach (DataModels.PatientIO pd in this._patientData)
                {
                    if ((Int32)pd.Type == x)
                    {
                        c = c + pd.VolumeML;
                    }
                }
                grdTotals.Rows[x].Cells[0].Value = c;
            }

            grdTotals.Rows[3].Cells[0].Value = Convert.ToDecimal(grdTotals.Rows[0].Cells[0].Value) + Convert.ToDecimal(grdTotals.Rows[1].Cells[0].Value) - Convert.ToDecimal(grdTotals.Rows[2].Cells[0].Value);

        }

        /// <summary>
        /// Enables or disables the Chart gridlines on both X and Y axis
        /// </summary>
        void AdjustChartGridLines(bool flg)
        {
            // Needs a chart area named ChartArea1.
            this.cht.ChartAreas["ChartArea1"].AxisX.MajorGrid.Enabled = flg;
            this.cht.ChartAreas["ChartArea1"].AxisY.MajorGrid.Enabled = flg;
        }
        /// <summary>
        /// Converts a list of DataModels.PatientIO objects to List of items to be used for grid.
        /// </summary>
        void BuildDataGrid(List<DataModels.PatientIO> lst)
        {
            //Clear out existing data.
            this.dt.Reset();
            //Create default number of rows 4 (default rows)
            for (Int32 i = 0; i < 4; i++)
            {
                // Four rows indexed by entry type, matching the grid rows.
                this.dt.Rows.Add();
            }
            //Return the entries grouped by capture date (to the minute), latest first.
            var query = from item in lst
                        let val = new { item, item.CaptureDate }
                        let key = new DateTime(val.CaptureDate.Year, val.CaptureDate.Month, val.CaptureDate.Day, val.CaptureDate.Hour, val.CaptureDate.Minute, 00)
                        group item by key into grp
                        orderby grp.Key descending
                        select grp.ToArray();
            // Each group is one capture minute, newest first; its caption uses the invariant short
            // date and time pattern.
            foreach (var dateOrder in query)
            {
                String colStr = dateOrder.First().CaptureDate.ToString("g", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                // Within a minute, entries are split by type and each type's entries sorted in
                // descending PatientIO order.
                var compiled = (from x in dateOrder
                                group x by x.Type
                    into y
                                select (from z in y
                                        orderby z descending
                                        select z).ToArray()).ToArray();
                // The longest type list decides how many columns this minute needs: two intakes
                // and one output at the same minute need two. hl is the index where those columns
                // start.
                Int32 mx = compiled.Max(x => x.Length);
                Int32 hl = this.dt.Columns.Count;
                foreach (Int32 dta in Enumerable.Range(0, mx))
                {
                    this.dt.Columns.Add(new DataColumn() { Caption = colStr });
                }
                foreach (var intake in compiled)
                {
                    Int32 ot = Convert.ToInt32(intake.First().Type);
                    for (Int32 i = 0; i < intake.Length; i++)
                    {
                        var pd = intake[i];
                        var ci = hl + i;
                        // Each entry is written at its type row and column. gridObjects keys it as
                        // "column.row", so an output in column 5 is "5.2".
                        this.dt.Rows[ot][ci] = pd.VolumeML;
                        this.gridObjects.Add(ci.ToString() + "." + ot.ToString(), pd);
                    }
                }
            }
        }
        /// <summary>
        /// Finds a column to lay an existing meausurement in.
        /// </summary>
        Int32 FindColumn(String colHdrText, DataModels.PatientIO itm)
        {
            // Returns the ordinal of the last column whose caption matches and whose cell in the
            // entry's type row is still empty, or -1 if there is none.
            Int32 result = -1;
            foreach (DataColumn dc in this.dt.Columns)
            {
                if (dc.Caption == colHdrText)
                {
                    Int32 rowidx = Convert.ToInt32(itm.Type);
                    if (String.IsNullOrEmpty(dt.Rows[rowidx][dc.Ordinal].ToString()))
                    {
                        result = dc.Ordinal;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Checks the control to see if this user has access to use the control.
        /// </summary>
        bool AssertCanEdit(DataModels.PatientIO io)
        {
            // Shows the warning itself when editing is refused, so callers only need to return on
            // false.
            bool result = UserIsAllowedToEdit(io);
            if (!result)
            {
                Utility.ShowWarning("You may only edit entries that you have made.", "Security Warning");
            }

            return result;
        }
        /// <summary>
        /// Represent the total data-set needed for the grid, but not necissarily matching cell for cell the data in the grid.
        /// </summary>
        void BuildGridData(IEnumerable<DataModels.PatientIO> lst, DateTime rangeStart, DateTime rangeEnd)
        {
            // Reset Column header / data point collections
            this.ColumnHeaders.Clear();
            // After any of the builders below runs, DataPoints has four rows, each as long as
            // ColumnHeaders.
            this.DataPoints.Clear();
            this.DataPoints.Add(new List<DataModels.GridDataPoint>());  // Intake IO (index 0)
            this.DataPoints.Add(new List<DataModels.GridDataPoint>());  // IV Intake IO (index 1)
            this.DataPoints.Add(new List<DataModels.GridDataPoint>());  // Output IO (index 2)
            this.DataPoints.Add(new List<DataModels.GridDataPoint>());  // Total (index 3)

            // Default to 60 minutes
            var selectedRadio = this.pnlGridInterval.Controls.OfType<Telerik.WinControls.UI.RadRadioButton>().FirstOrDefault(r => r.IsChecked);
            // The checked radio's Tag, converted to an integer, is the interval in minutes; 60 is
            // used when none is checked.
            var intervalMinutes = (selectedRadio != null) ? Convert.ToInt32(selectedRadio.Tag) : 60;

            // The ungrouped layout ignores both the interval and the range bounds.
            if (this.tsGridGrouping.Value == false)
            {
                this.BuildGridDataNoGrouping(lst);
                return;
            }
            // A disabled checkbox counts as sparse, so longer ranges never get a column for every
            // slot.
            if (this.cbSparseGrid.Checked || (this.cbSparseGrid.Enabled == false))
            {
                // Sparse matrix - include all data points with values.
                this.BuildGridDataOnlyPopulatedHours(lst, intervalMinutes);
            }
            else
            {
                // Include data points for all hours during the requested clinical range.
                this.BuildGridDataAllHours(lst, rangeStart, rangeEnd, intervalMinutes);
            }
        }

        /// <summary>
        /// Gives each distinct capture minute as many columns as its most repeated type, so every
        /// entry gets its own cell; headers repeat when one minute needs several columns.
        /// </summary>
        void BuildGridDataNoGrouping(IEnumerable<DataModels.PatientIO> lst)
        {
            // Seconds are dropped, so entries within the same minute share a group.
            var query = from item in lst
                        let val = new { item, item.CaptureDate }
                        let key = new DateTime(val.CaptureDate.Year, val.CaptureDate.Month, val.CaptureDate.Day, val.CaptureDate.Hour, val.CaptureDate.Minute, 00)
                        group item by key into grp
                        orderby grp.Key descending
                        select grp.ToArray();
            foreach (var dateOrder in query)
            {
                String colStr = dateOrder.First().CaptureDate.ToString("g", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                var compiled = (from x in dateOrder
                                group x by x.Type
                    into y
                                select (from z in y
                                        orderby z descending
                                        select z).ToArray()).ToArray();
                Int32 mx = compiled.Max(x => x.Length);
                // hl is the first new column index. Placeholders go into all four rows, balance
                // included, to keep the row lengths equal.
                Int32 hl = this.ColumnHeaders.Count;
                for (Int32 i = 0; i < mx; i++)
                {
                    // Add new column to grid.
                    this.ColumnHeaders.Add(colStr);

                    // Add empty, placeholder cells
                    foreach (var row in this.DataPoints)
                    {
                        row.Add(null);
                    }
                }

                foreach (var intake in compiled)
                {
                    // The numeric type picks the row, and the i-th entry of that type goes into
                    // the i-th new column. With hl at 4, a second intake at this minute lands in
                    // DataPoints[0][5].
                    Int32 ot = Convert.ToInt32(intake.First().Type);

                    for (Int32 i = 0; i < intake.Length; i++)
                    {
                        DataModels.PatientIO pd = intake[i];
                        this.DataPoints[ot][hl + i] = new DataModels.GridDataPoint(pd);
                    }
                }

            }
        }

        /// <summary>
        /// Creates a column for every interval slot from the hour of rangeStart to rangeEnd, newest
        /// first, then adds each entry into its slot.
        /// </summary>
        void BuildGridDataAllHours(IEnumerable<DataModels.PatientIO> lst, DateTime rangeStart, DateTime rangeEnd, Int32 intervalMinutes)
        {
            // divisor is the number of slots per hour: 60 minutes gives 1, 30 gives 2 and 10 gives
            // 6.
            Double divisor = 60.0 / intervalMinutes;
            // The anchor is rangeStart cut to the whole hour, so slots line up on hour boundaries
            // even when the range starts mid-hour.
            DateTime anchor = new DateTime(rangeStart.Year, rangeStart.Month, rangeStart.Day,
                                           rangeStart.Hour, 0, 0);
            // Example: 24 hours at 30-minute intervals gives ceil(24 * 2) = 48. The loop below
            // makes columnCount + 1 columns, 49 here, so both ends are covered.
            Int32 columnCount = (Int32)Math.Ceiling(((rangeEnd - anchor).TotalHours) * divisor);

            // Populate columns
            for (Int32 i = columnCount; i >= 0; i--)
            {
                var colStr = anchor.AddMinutes(i * intervalMinutes).ToString("MM/dd/yyyy HH:mm");
                this.ColumnHeaders.Add(colStr);

                // Add empty, placeholder cells
                foreach (var row in this.DataPoints)
                {
                    row.Add(null);
                }
            }

            // Populate cells
            foreach (var itm in lst)
            {
                // The column counts back from the last slot. An entry 2.5 hours after the anchor
                // with 30-minute slots gives floor(2.5 * 2) = 5, so column columnCount - 5, whose
                // header is the anchor plus 150 minutes.
                Int32 column = columnCount - (Int32)Math.Floor(((itm.CaptureDate - anchor).TotalHours) * divisor);
                Int32 row = (Int32)itm.Type;
                // Clamping keeps entries that fall outside the slots in the first or last column
                // instead of indexing past the row.
                column = column.Clamp(0, this.DataPoints[row].Count - 1);

                DataModels.GridDataPoint gp = this.DataPoints[row][column];
                // The first entry in a slot creates its GridDataPoint and later ones are added to
                // it, so one cell gathers every entry of that type in the slot.
                if (gp == null)
                {
                    gp = new DataModels.GridDataPoint(itm);
                    this.DataPoints[row][column] = gp;
                }
                else
                {
                    gp.Add(itm);
                }
            }
        }

        /// <summary>
        /// Builds columns only for slots that hold at least one entry, newest first, with one
        /// GridDataPoint per type per slot.
        /// </summary>
        void BuildGridDataOnlyPopulatedHours(IEnumerable<DataModels.PatientIO> lst, Int32 intervalMinutes)
        {
            // Anchor <-> List<DataModels.GridDataPoint> that exists for that anchor
            //
            Dictionary<DateTime, List<DataModels.GridDataPoint>> transientList = new Dictionary<DateTime, List<DataModels.GridDataPoint>>();
            foreach (var itm in lst)
            {
                var captureDate = itm.CaptureDate;
                // Start with hour anchor
                var anchorTime = new DateTime(captureDate.Year, captureDate.Month, captureDate.Day, captureDate.Hour, 0, 0);
                // Example: a capture at 14:47 with 10-minute slots gives 47 - 47 % 10 = 40, so the
                // anchor is 14:40; with 30-minute slots it is 47 - 17 = 30, so 14:30; with 60 the
                // hour anchor 14:00 stays.
                if (intervalMinutes != 60)
                {
                    // extend anchor (i.e. hour) with tens, or half minute.
                    anchorTime = anchorTime.AddMinutes((captureDate.Minute - (captureDate.Minute % intervalMinutes)));
                }
                List<DataModels.GridDataPoint> row;
                if (!transientList.TryGetValue(anchorTime, out row))
                {
                    // Each slot holds four places in type order. The fourth (balance) stays null,
                    // because LoadGrid works out balance in the grid.
                    row = new List<DataModels.GridDataPoint> { null, null, null, null };
                    transientList[anchorTime] = row;
                }
                DataModels.GridDataPoint gp = row[(int)itm.Type];
                if (gp == null)
                {
                    // The point is created empty here, and every entry, including the first, goes
                    // in through Add.
                    gp = new DataModels.GridDataPoint();
                    row[(int)itm.Type] = gp;
                }
                gp.Add(itm);
            }

            // Slots are sorted newest first. Each adds one header and one cell to each of the four
            // DataPoints rows, keeping the rows aligned with ColumnHeaders.
            foreach (var kv in from x in transientList.Keys orderby x descending select x)
            {
                this.ColumnHeaders.Add(kv.ToString("MM/dd/yyyy HH:mm"));
                var row = transientList[kv];
                for (Int32 i = 0; i < row.Count; i++)
                {
                    this.DataPoints[i].Add(row[i]);
                }
            }
        }
        /// <summary>
        /// Enable / disable the 3D View of the chart object.
        /// </summary>
        void cbChart3D_ToggleStateChanged(object sender, Telerik.WinControls.UI.StateChangedEventArgs args)
        {
            this.cht.ChartAreas[0].Area3DStyle.Enable3D = this.cbChart3D.Checked;
        }
        /// <summary>
        /// Enable / disable the Mousewheel and Drag-and-zoom feature on the Chart
        /// </summary>
        void cbChartZoom_ToggleStateChanged(object sender, Telerik.WinControls.UI.StateChangedEventArgs args)
        {
            var chArea = this.cht.ChartAreas[0];
            // Zooming, cursor auto-scroll and range selection along X are all switched together by
            // this one checkbox.
            chArea.AxisX.ScaleView.Zoomable = this.cbChartZoom.Checked;
            chArea.CursorX.AutoScroll = this.cbChartZoom.Checked;
            chArea.CursorX.IsUserSelectionEnabled = this.cbChartZoom.Checked;
        }
        /// <summary>
        /// Adjust the chart gridlines enabled or disabled
        /// </summary>
        void cbChartGrid_ToggleStateChanged(object sender, Telerik.WinControls.UI.StateChangedEventArgs args)
        {
            this.AdjustChartGridLines(this.cbChartGrid.Checked);
        }
        /// <summary>
        /// Enable / disable the Labels that show which data values are selected
        /// </summary>
        void cbChartValues_ToggleStateChanged(object sender, Telerik.WinControls.UI.StateChangedEventArgs args)
        {
            // PlotData applies this setting again on every rebind.
            this.cht.Series["Volume"].IsValueShownAsLabel = this.cbChartValues.Checked;
        }
        /// <summary>
        /// Handle column clicked event
        /// </summary>
        void grdType_Click(object sender, EventArgs e)
        {
            // e is cast to MouseEventArgs; only left clicks do anything.
            Boolean bLeftMouseClicked = (e as MouseEventArgs).Button == MouseButtons.Left;
            if (this.grdData.ColumnCount > 0 && (this.grdType.CurrentRow != null) && bLeftMouseClicked)
            {
                //Move the current row in the 3rd column to the first column.
                this.grdData.ClearSelection();
                Int32 rwIndex = this.grdType.Rows.IndexOf(this.grdType.CurrentRow);
                // The click is passed on by making the same-index grdData row current and calling
                // grdData_Click with a null sender, which charts that row.
                this.grdData.Rows[rwIndex].IsCurrent = true;
                // Clearing grdType's current row leaves only the grdData row highlighted.
                this.grdType.CurrentRow = null;
                this.grdData.Focus();
                this.grdData_Click(null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
            }
        }
        /// <summary>
        /// Handle cell clicked event
        /// </summary>
        void grdData_Click(object sender, EventArgs e)
        {
            Boolean bLeftMouseClicked = (e as MouseEventArgs).Button == MouseButtons.Left;
            this.grdType.CurrentRow = null;
            // A real click needs the left button. A null sender marks a call passed on from the
            // type or totals grid, which sends MouseButtons.None and is accepted anyway.
            if (sender == null || (sender != null & bLeftMouseClicked))
            {
                if (this.grdData.CurrentRow != null)
                {
                    // Setting SelectedRow rebuilds the chart from that row.
                    this.SelectedRow = this.grdData.CurrentRow.Index;
                }
            }
        }
        /// <summary>
        /// Reusable method to determine if a given string value is a valid numeric amount.
        /// </summary>
        public bool IsNumeric(string val)
        {
            Int32 surrogate;
            // Only whole numbers in the Int32 range pass, so "12.5" fails.
            return Int32.TryParse(val, out surrogate);
        }
        /// <summary>
        /// Determine if a given string value is a valid floating-point amount.
        /// </summary>
        public bool IsFloat(string val)
        {
            Single surrogate;
            // Parses with the current culture, so "12.5" passes where the decimal separator is a
            // dot.
            return Single.TryParse(val, out surrogate);
        }


        /// <summary>
        /// Used to determine if the data being shown is intended to be user editable or not.
        /// </summary>
        private bool UserIsAllowedToEdit(DataModels.PatientIO io)
        {
            // Holders of the edit key may edit any entry; other users only entries whose
            // EnteredByIEN equals their own handle.
            return this.SuperUserEditKey || (io.EnteredByIEN == VueCentric.Context.User.Handle);
        }
        /// <summary>
        /// User has requested to change the way data is shown on the Grid and Display
        /// </summary>
        /// <param name="selectedList">Data set to use as items in the chart.</param>
        /// <param name="str">Header text to use to identify the set of data that is bound into the chart as a legend next to the chart.</param>
        private void PlotData(System.Collections.ObjectModel.ObservableCollection<DataModels.ChartIO> selectedList, String str)
        {
            // DataBind reads selectedList into the chart's points again, so the tooltip loop below
            // can index Points in the same order as the list.
            this.cht.DataBind();
            this.cht.Series["Volume"].LegendText = str;
            this.cht.Series["Volume"].IsValueShownAsLabel = this.cbChartValues.Checked;
            var toShow = selectedList.Count > 0;
            this.lblNoChartData.Visible = !toShow;
            this.cht.Visible = toShow;
            //Reset the Zoom on X axis
            this.cht.ChartAreas[0].AxisX.ScaleView.ZoomReset();
            //Enable the legend of the chart
            this.cht.Series["Volume"].IsVisibleInLegend = toShow;
            // Each point's tooltip comes from its item's GridDataPoint; this expects exactly one
            // chart point per list item.
            for (Int32 i = 0; i < selectedList.Count; i++)
            {
                this.cht.Series["Volume"].Points[i].ToolTip = selectedList[i].Group.TooltipText;
            }
        }
        /// <summary>
        /// Not in use, boilerplate for event from chart.
        /// </summary>
        void cht_GetToolTipText(object sender, System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs e)
        {
        }
        /// <summary>
        /// Show the details of an item when it is touched on the Chart
        /// </summary>
        void cht_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A legend click opens a detail report for the whole loaded range and the current grid
            // row's type. A data point click opens a report for that point's calendar day.
            ArrayList lst = new ArrayList();
            string IOType = "";
            Int32 intRow = -1;
            if ((this.cht != null))
            {
                var test = this.cht.HitTest(e.X, e.Y);
                if ((test != null))
                {
                    if ((test.Object != null))
                    {
                        if ((test.Object is System.Windows.Forms.DataVisualization.Charting.LegendItem))
                        {
                            System.Windows.Forms.DataVisualization.Charting.LegendItem itm = (System.Windows.Forms.DataVisualization.Charting.LegendItem)test.Object;
                            // The current grdData row picks the type code: row 1 gives IV, row 2
                            // gives O, and any other row, the balance row included, gives I.
                            intRow = this.grdData.CurrentRow.Index;
                            switch (intRow)
                            {
                                case 1:
                                    IOType = "IV";
                                    break;
                                case 2:
                                    IOType = "O";
                                    break;
                                default:
                                    IOType = "I";
                                    break;
                            }
                            // Covers the SelectedDateRange start and end set by the last LoadGrid.
                            VueCentric.RpcClient.CallList("BEHOGMY DETAIL", lst,
                                VueCentric.Context.Patient.Handle,
                                SelectedDateRange.Piece(MFunctions.U, 1),
                                SelectedDateRange.Piece(MFunctions.U, 2),
                                IOType);
                            VCPrinter.ModalReportBox(lst, this.cht.Series["Volume"].LegendText + " Results for " + VueCentric.Context.Patient.Name, true, "@PATIENT", "@PATIENT");
                        }
                        else if ((test.Object is System.Windows.Forms.DataVisualization.Charting.DataPoint))
                        {
                            // The point's X value is an OLE Automation date. Only its date part is
                            // sent, so the report covers the whole day.
                            DateTime itmDt = System.DateTime.FromOADate(((System.Windows.Forms.DataVisualization.Charting.DataPoint)test.Object).XValue);
                            VueCentric.RpcClient.CallList("BEHOGMY DETAIL", lst,
                                VueCentric.Context.Patient.Handle,
                                DateFunctions.DateToFMDateStr(itmDt.Date));
                            VCPrinter.ModalReportBox(lst, "Data for " + VueCentric.Context.Patient.Name + " on " + System.DateTime.FromOADate(((System.Windows.Forms.DataVisualization.Charting.DataPoint)test.Object).XValue).ToString("g", System.Globalization.DateTimeFormatInfo.InvariantInfo), true, "@PATIENT", "@PATIENT");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Data bind event raised occured, make sure all items are disabled until a context is selected (does not affect display).
        /// </summary>
        void grdData_DataBindingComplete(object sender, Telerik.WinControls.UI.GridViewBindingCompleteEventArgs e)
        {
            this.grdTotals.Enabled = this.grdData.DataSource != null;
        }
        /// <summary>
        /// Part of default tempalte not in use.
        /// </summary>
        void grdType_SelectionChanging(object sender, Telerik.WinControls.UI.GridViewSelectionCancelEventArgs e)
        {
        }
        /// <summary>
        /// RefreshGridForEncounter skips resetting the range while this is true.
        /// </summary>
        private bool ProcessingContextMenu { get; set; }
        /// <summary>
        /// Rebuilds mnuCell for the clicked cell: Add always, then single- or multi-entry Edit and
        /// EIE items depending on how many entries the cell's GridDataPoint holds. Permissions and
        /// the encounter's date range decide which items are enabled.
        /// </summary>
        void grdData_ContextMenuOpening(object sender, Telerik.WinControls.UI.ContextMenuOpeningEventArgs e)
        {
            ProcessingContextMenu = true;
            var cell = grdData.CurrentCell;
            // The balance row has no entries of its own, so no menu opens on it.
            if (cell.RowIndex == 3)
            {
                //Total row, do not process context menu events.
                e.Cancel = true;
                ProcessingContextMenu = false;
                return;
            }
            //Clears any data that may be on the chart, and diables the readonly chart.
            ClearChart();
            DataModels.GridDataPoint recEdit = null;
            // The items are cleared and added again on each opening, so index 0 is always Add,
            // index 1 the separator, and 2 and 3 the edit pair when present.
            this.mnuCell.Items.Clear();
            this.mnuCell.Items.Add(mnuAdd);
            this.mnuCell.Items.Add(mnuSeparator);
            // The bounds check keeps a current cell outside DataPoints from being indexed.
            if ((cell.RowIndex < this.DataPoints.Count) &&
                (cell.ColumnIndex < this.DataPoints[cell.RowIndex].Count))
            {
                recEdit = this.DataPoints[cell.RowIndex][cell.ColumnIndex];
                if (recEdit != null)
                {
                    var pi = recEdit.IO;
                    bool piValid = pi.Count != 0;
                    if (piValid)
                    {
                        mnuEdit.Enabled = this.mnuEIE.Enabled = piValid;
                        // Handlers are removed before being added back only when allowed, so a
                        // click never fires twice and a refused entry keeps no handler from an
                        // earlier opening.
                        this.mnuEdit.Click -= mnuEdit_Click;
                        this.mnuEIE.Click -= mnuEIE_Click;
                        this.mnuEdit.Text = "Edit";
                        this.mnuEIE.Text = "Mark as EIE";
                        if (pi.Count == 1)
                        {
                            var itm = pi[0];
                            // Entries made by other users show their author's name in the menu
                            // text.
                            if (itm.EnteredByIEN != VueCentric.Context.User.Handle)
                            {
                                var descAppend = " (" + itm.EnteredByName + ")";
                                this.mnuEdit.Text += descAppend;
                                this.mnuEIE.Text += descAppend;
                            }
                            if (this.UserIsAllowedToEdit(itm))
                            {
                                // The entry is also stored in Tag, but mnuEdit_Click and
                                // mnuEIE_Click look the record up again from the current cell
                                // through GetRecordForCell.
                                this.mnuEdit.Tag = itm;
                                this.mnuEIE.Tag = itm;
                                this.mnuEdit.Click += mnuEdit_Click;
                                this.mnuEIE.Click += mnuEIE_Click;
                            }
                            else
                            {
                                mnuEdit.Enabled = this.mnuEIE.Enabled = false;
                            }
                            this.mnuCell.Items.Add(mnuEdit);
                            this.mnuCell.Items.Add(mnuEIE);
                        }
                        else
                        {
                            // When one cell holds several entries, Edit and EIE become submenus
                            // with one item per entry, labelled with method, volume, time and any
                            // comment; a volume of 1500 reads "1,500ml". Each item's Tag holds its
                            // entry.
                            var multipleEdit = new Telerik.WinControls.UI.RadMenuItem("Edit");
                            var multipleEIE = new Telerik.WinControls.UI.RadMenuItem("Mark as EIE");
                            foreach (var itm in pi)
                            {
                                var alternateditemEdit = new Telerik.WinControls.UI.RadMenuItem()
                                {
                                    Text = String.Format("{0} - {1:###,###;-###,###;}ml / {2}", itm.MethodTypeName, itm.VolumeML, itm.CaptureDateExternal) +
                                        (itm.Comment.IsNullOrWhiteSpace() ? string.Empty : " / " + itm.Comment),
                                    Tag = itm
                                };
                                var descItem = new Telerik.WinControls.UI.RadMenuItem()
                                {
                                    Text = alternateditemEdit.Text,
                                    Tag = itm,
                                };
                                //Entry was made by another user.
                                if (itm.EnteredByIEN != VueCentric.Context.User.Handle)
                                {
                                    alternateditemEdit.Text += " (" + itm.EnteredByName + ")";
                                    descItem.Text = alternateditemEdit.Text;
                                    // Items for entries the user may not edit stay visible but
                                    // disabled, with no click handler.
                                    if (!this.UserIsAllowedToEdit(itm))
                                    {
                                        alternateditemEdit.Enabled = descItem.Enabled = false;
                                    }
                                    else
                                    {
                                        alternateditemEdit.Click += _editSubMenu_Click;
                                        descItem.Click += _eieSubMenu_Click;
                                    }

                                }
                                else
                                {
                                    alternateditemEdit.Click += _editSubMenu_Click;
                                    descItem.Click += _eieSubMenu_Click;
                                }
                                multipleEdit.Items.Add(alternateditemEdit);
                                multipleEIE.Items.Add(descItem);
                            }
                            this.mnuCell.Items.Add(multipleEdit);
                            this.mnuCell.Items.Add(multipleEIE);
                        }
                    }
                }
            }
            //Show edit menu enabled for the users entered by.
            String dateText = cell.ColumnInfo.HeaderText;
            // When the encounter can be prepared, mnuEdit is enabled only if the clicked column's
            // time lies between the visit's start and stop dates.
            if (VueCentric.Context.Encounter.Prepare(EncounterPrepareFlags))
            {
                String VisitDate = VueCentric.RpcClient.CallString("BEHOGMY GIDTRNG", VueCentric.Context.Patient.Handle, VueCentric.Context.Encounter.VisitStr);
                DateTime startDate = DateFunctions.FMDateStrToDate(VisitDate.Piece(MFunctions.U, 1));
                DateTime endDate = DateFunctions.FMDateStrToDate(VisitDate.Piece(MFunctions.U, 2));
                this.mnuEdit.Enabled = this.mnuEdit.Enabled && BEHInputOutput.Helpers.Utilities.IsBetweenTwoDates(BEHInputOutput.Helpers.Utilities.ParseDateTimeString(dateText), startDate, endDate);
            }
            //Enter a record
            if ((this.mnuCell.Items.Count > 2) &&
                (!VueCentric.Context.Encounter.Prepared) &&
                ((mnuCell.Items[2] as Telerik.WinControls.UI.RadMenuItem).Enabled))
            {
                // Without a prepared encounter, the items at positions 2 and 3 (single or multiple
                // edit and EIE) are disabled, so entries can be changed only inside an encounter.
                mnuCell.Items[2].Enabled =
                mnuCell.Items[3].Enabled = false;
            }
            //Adjust Dividers
            this.mnuSeparator.Visibility = this.mnuCell.Items.Count > 2 ? Telerik.WinControls.ElementVisibility.Visible : Telerik.WinControls.ElementVisibility.Collapsed;

            // Shown instead of the grid's default menu.
            e.ContextMenu = this.mnuCell.DropDown;
            ProcessingContextMenu = false;
        }
        /// <summary>
        /// Used to edit Patient Input  / Output
        /// </summary>
        void mnuEdit_Click(object sender, EventArgs e)
        {
            // Edits the first entry of the current cell's point. The single-entry menu appears
            // only when there is exactly one entry.
            var dt = this.GetRecordForCell().IO[0];
            bool result = IOEditWPF.Execute(pd, dt);
            if (result)
            {
                // A saved edit reloads the current range, so grid, totals and chart all show it.
                this.ClinicalRangeChange(this.lstDates);
            }
        }
        /// <summary>
        /// Used to edit Patient Input  / Output during a Multiple edit.
        /// </summary>
        void _editSubMenu_Click(object sender, EventArgs e)
        {
            // Each submenu item carries its entry in Tag, and permission is checked again here
            // before editing.
            var dt = ((sender as Telerik.WinControls.UI.RadMenuItem).Tag as DataModels.PatientIO);
            if (!this.AssertCanEdit(dt))
            {
                return;
            }
            bool result = IOEditWPF.Execute(pd, dt);
            if (result)
            {
                this.ClinicalRangeChange(this.lstDates);
            }
        }
        /// <summary>
        /// Used to set EIE / Multiple
        /// </summary>
        void _eieSubMenu_Click(object sender, EventArgs e)
        {
            var dt = ((sender as Telerik.WinControls.UI.RadMenuItem).Tag as DataModels.PatientIO);
            if (!this.AssertCanEdit(dt))
            {
                return;
            }

            if (Utility.Confirm("The selected record will be marked as Entered In Error. Continue?"))
            {
                // Marks the entry EIE by sending its IEN and a string split by MFunctions.U:
                // patient, location, FM capture date, the first colon piece of RawData's second
                // piece, and the method type IEN followed by ":@".
                var retMsg = VueCentric.RpcClient.CallInt("BEHOGMY EDIT",
                dt.IEN,
                VueCentric.Context.Patient.Handle.ToString() + MFunctions.U +
                    dt.LocationIEN.ToString() + MFunctions.U +
                    DateFunctions.DateToFMDateStr(dt.CaptureDate) + MFunctions.U +
                    MFunctions.Piece(MFunctions.Piece(dt.RawData, MFunctions.U, 2), ":", 1) + MFunctions.U +
                    dt.MethodTypeIEN + ":@");
                // After the update, this view reloads and pd.PopulateGrid(false) refreshes the
                // parent view.
                this.ClinicalRangeChange(this.lstDates);
                pd.PopulateGrid(false);
            }

        }
        /// <summary>
        /// Force a data refresh
        /// </summary>
        public void RefreshGrid()
        {
            // Reloads only when a patient and a range are both selected; the banner is cleared in
            // every case.
            lblClinicalRangeBanner.Text = string.Empty;
            if (VueCentric.Context.Patient.Handle > 0 && lstDates.SelectedItem != null)
            {
                ClinicalRangeChange(lstDates);
            }
        }

        public void RefreshGridForEncounter()
        {
            // Skipped while the cell menu is being built.
            if (!ProcessingContextMenu)
            {
                this.ResetCriteriaRange();
            }
        }

        /// <summary>
        /// Works out which ranges apply to the current patient, rebinds the list, selects a range
        /// and reloads. last selects the final item, which is used right after a custom range is
        /// added.
        /// </summary>
        public void ResetCriteriaRange(bool last = false)
        {
            if (VueCentric.Context.Patient.Handle == 0) { return; }
            // Admission is found by its description; the constructor always adds it.
            var admission = (from item in _dateTypeList where item.Description == "Admission" select item).FirstOrDefault();
            admission.Disabled = !VueCentric.Context.Patient.IsInpatient;
            _bDateTypeList = _dateTypeList.Where((ListDateType) => !ListDateType.Disabled).ToBindingList();
            // Rebinding changes the list indexes: for outpatients Admission is removed, so
            // Encounter and Date Range each move up one.
            lstDates.DataSource = _bDateTypeList;
            // Defaults are found by exact description. If none is found, index 4 is used for
            // inpatients and 2 for outpatients, which are Admission and Today in list order.
            int inpatientDefault = lstDates.FindStringExact(ClinicalRangeInpatientDefault);
            inpatientDefault = inpatientDefault < 0 ? 4 : inpatientDefault;
            int outpatientDefault = lstDates.FindStringExact(ClinicalRangeOutpatientDefault);
            outpatientDefault = outpatientDefault < 0 ? 2 : outpatientDefault;
            // The remembered range is found with a prefix search (FindString) and gives -1 when
            // nothing is remembered or it is no longer listed.
            int persistedDefault = UserSelectedClinicalRange.IsNullOrWhiteSpace() ? -1 : lstDates.FindString(UserSelectedClinicalRange);
            if (!last)
            {
                // The default applies when nothing is remembered, persisting is off in user
                // settings, or the remembered text is not found; the remembered value is then
                // dropped.
                if (UserSelectedClinicalRange == string.Empty ||
                    !pd.CurrentUserSettings.PersistClinicalRange ||
                    persistedDefault == -1)
                {
                    UserSelectedClinicalRange = string.Empty;
                    // The inpatient default is used only when both the patient and the encounter
                    // are inpatient.
                    if (VueCentric.Context.Patient.IsInpatient && VueCentric.Context.Encounter.Inpatient)
                    {
                        lstDates.SelectedIndex = inpatientDefault;
                    }
                    else
                    {
                        lstDates.SelectedIndex = outpatientDefault;
                    }
                }
                else
                {
                    lstDates.SelectedIndex = persistedDefault;
                }
            }
            else
            {
                lstDates.SelectedItem = _bDateTypeList.Last();
            }
            // The sparse option is enabled only with grouping on and one of the first three,
            // shortest, ranges selected.
            cbSparseGrid.Enabled = tsGridGrouping.Value ? lstDates.SelectedIndex < 3 : false;
            // RefreshGrid loads the range just selected.
            RefreshGrid();
        }


        /// <summary>
        /// Used to mark a given record as entered in error.
        /// </summary>
        void mnuEIE_Click(object sender, EventArgs e)
        {
            // The cell's only entry, since the single-entry menu appears only for cells with
            // exactly one.
            var iRec = this.GetRecordForCell().IO[0];
            if (Utility.Confirm("The selected record will be marked as Entered In Error. Continue?"))
            {
                // Same entered-in-error update as the submenu version above, followed by the same
                // two refreshes.
                var retMsg = VueCentric.RpcClient.CallInt("BEHOGMY EDIT",
                iRec.IEN,
                VueCentric.Context.Patient.Handle.ToString() + MFunctions.U +
                    iRec.LocationIEN.ToString() + MFunctions.U +
                    DateFunctions.DateToFMDateStr(iRec.CaptureDate) + MFunctions.U +
                    MFunctions.Piece(MFunctions.Piece(iRec.RawData, MFunctions.U, 2), ":", 1) + MFunctions.U +
                    iRec.MethodTypeIEN + ":@");
                this.ClinicalRangeChange(this.lstDates);
                pd.PopulateGrid(false);
            }
        }
        /// <summary>
        /// Based on the current cell return the given record.
        /// </summary>
        DataModels.PatientIO GetIoRecordForCell()
        {
            // Looks gridObjects up by "column.row", the key form BuildDataGrid writes.
            Telerik.WinControls.UI.GridDataCellElement idx = this.grdData.CurrentCell;
            Int32 col = idx.ColumnIndex;
            Int32 row = idx.RowIndex;
            var testString = col.ToString() + "." + row.ToString();
            // The indexer throws when no entry was stored for the cell; GetRecordFromDictionary
            // below returns null instead.
            return this.gridObjects[testString];
        }

        private DataModels.GridDataPoint GetRecordForCell()
        {
            Telerik.WinControls.UI.GridDataCellElement idx = this.grdData.CurrentCell;
            Int32 col = idx.ColumnIndex;
            Int32 row = idx.RowIndex;
            // Returns null for an empty cell. Row and column match DataPoints because the grid was
            // built from it.
            return this.DataPoints[row][col];
        }

        DataModels.PatientIO GetRecordFromDictionary(string key)
        {
            DataModels.PatientIO result = null;
            // A missing key leaves result null.
            this.gridObjects.TryGetValue(key, out result);
            return result;
        }

        void grdData_ToolTipTextNeeded(object sender, Telerik.WinControls.ToolTipTextNeededEventArgs e)
        {
            // Tooltips come from the GridDataPoint at the same row and column; empty cells get
            // none.
            Telerik.WinControls.UI.GridDataCellElement cell = sender as Telerik.WinControls.UI.GridDataCellElement;
            if (cell == null) { return; }
            if (cell != null)
            {
                var pd = DataPoints[cell.RowIndex][cell.ColumnIndex];
                if (pd != null)
                {
                    e.ToolTipText = pd.TooltipText;
                    // 200000 milliseconds, over three minutes, keeps the tooltip up while the
                    // pointer stays on the cell.
                    e.ToolTip.AutoPopDelay = 200000;
                }
            }

        }

        /// <summary>
        /// Same passing-on as grdType_Click: a totals row charts the grdData row with the same
        /// index, so the totals balance row charts balance.
        /// </summary>
        void grdTotals_Click(object sender, EventArgs e)
        {
            if ((this.grdData.ColumnCount > 0) && (this.grdTotals.CurrentRow != null))
            {
                //Move the current row in the 3rd column to the first column.
                this.grdData.ClearSelection();
                Int32 rwIndex = this.grdTotals.Rows.IndexOf(this.grdTotals.CurrentRow);
                this.grdData.Rows[rwIndex].IsCurrent = true;
                this.grdTotals.CurrentRow = null;
                this.grdData.Focus();
                this.grdData_Click(null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
            }
        }

        void grdTotals_SelectionChanging(object sender, Telerik.WinControls.UI.GridViewSelectionCancelEventArgs e)
        {

        }

        void grdType_RowFormatting(object sender, Telerik.WinControls.UI.RowFormattingEventArgs e)
        {
            // Row 3, balance, is filled light salmon in the type and data grids.
            if (e.RowElement.RowInfo.Index == 3)
            {
                e.RowElement.DrawFill = true;
                e.RowElement.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                e.RowElement.BackColor = Color.LightSalmon;
            }
        }

        void grdTotals_RowFormatting(object sender, Telerik.WinControls.UI.RowFormattingEventArgs e)
        {
            // Every totals row is filled, not only balance.
            e.RowElement.DrawFill = true;
            e.RowElement.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
            e.RowElement.BackColor = Color.LightSalmon;
        }

        void grdData_RowFormatting(object sender, Telerik.WinControls.UI.RowFormattingEventArgs e)
        {
            if (e.RowElement.RowInfo.Index == 3)
            {
                e.RowElement.DrawFill = true;
                e.RowElement.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                e.RowElement.BackColor = Color.LightSalmon;
            }
        }

        private void tsGridGrouping_ValueChanged(object sender, EventArgs e)
        {
            // Turning grouping off disables both the sparse option and the interval choice,
            // because the ungrouped builder uses neither.
            this.cbSparseGrid.Enabled = ((Telerik.WinControls.UI.RadToggleSwitchElement)sender).Value && (this.lstDates.SelectedIndex < 3);
            this.pnlGridInterval.Enabled = ((Telerik.WinControls.UI.RadToggleSwitchElement)sender).Value;
            if (VueCentric.Context.Patient.Handle != 0 && this.lstDates.SelectedItem != null)
            {
                // Reloads so the grid switches layout at once.
                this.ClinicalRangeChange(this.lstDates);
            }
        }

        private void grdTotals_ToolTipTextNeeded(object sender, Telerik.WinControls.ToolTipTextNeededEventArgs e)
        {
            Telerik.WinControls.UI.GridDataCellElement cell = sender as Telerik.WinControls.UI.GridDataCellElement;
            DataModels.ListDateType selObj = (DataModels.ListDateType)lstDates.SelectedItem;
            // Only the colCR column of the totals grid gets a tooltip, naming the current range.
            if (selObj != null && cell != null && cell.ColumnInfo.Name == "colCR")
            {
                e.ToolTipText = " (Clinical Range: " + selObj.Description + ")";
            }
        }

        /// <summary>
        /// Return the RadRadioButton reference which is currently checked.
        /// </summary>
        private Telerik.WinControls.UI.RadRadioButton GetCheckedRadio(System.Windows.Forms.Control container)
        {
            // Returns the first checked radio among the container's direct children, or null.
            foreach (var ctrl in container.Controls)
            {
                var radioButton = ctrl as Telerik.WinControls.UI.RadRadioButton;
                if (radioButton != null && radioButton.IsChecked == true)
                {
                    return radioButton;
                }
            }

            return null;
        }

        /// <summary>
        /// Handle events when the divine data/time grouping selections are changed by the user.
        /// </summary>
        void rbInterval_CheckStateChanged(object sender, EventArgs e)
        {
            // Changes are ignored during construction and when no patient is selected.
            if (this.insideInit || (VueCentric.Context.Patient.Handle == 0))
            {
                return;
            }
            var rb = sender as Telerik.WinControls.UI.RadRadioButton;
            // Only a button becoming checked reloads, so the button being unchecked does nothing.
            if (rb.IsChecked)
            {
                this.ClinicalRangeChange(this.lstDates);
            }
        }

        void mnuAdd_Click(object sender, EventArgs e)
        {
            // The clicked row index is passed as the entry type and the column header, parsed to a
            // date, as the suggested time; the parent form must be a PatientData.
            Telerik.WinControls.UI.GridDataCellElement cell = this.grdData.CurrentCell;
            //Here RowIndex <--> Type
            (this.ParentForm as PatientData).AddIOEntry(cell.RowIndex, Helpers.Utilities.ParseDateTimeStringNull(cell.ColumnInfo.HeaderText));
        }

        private void grdType_ContextMenuOpening(object sender, Telerik.WinControls.UI.ContextMenuOpeningEventArgs e)
        {
            //Open entry
            if (e.ContextMenuProvider is Telerik.WinControls.UI.GridHeaderCellElement)
            {
                // A header right-click tags mnuAddType with 1, so mnuAddType_Click adds an entry
                // with no preset type.
                e.ContextMenu = this.mnuCellType.DropDown;
                this.mnuAddType.Tag = 1;
                return;
            }
            //Show the rest of the items.
            var cell = this.grdType.CurrentCell;
            // The balance row has no type of its own, so no menu opens on it.
            if (cell.RowIndex == 3)
            {
                //Total row, do not process context menu events.
                e.Cancel = true;
                return;
            }

            this.mnuAddType.Tag = null;
            e.ContextMenu = this.mnuCellType.DropDown;
        }

        void mnuAddType_Click(object sender, EventArgs e)
        {
            // Tag 1 means the menu came from the header. The tag is cleared so it applies once,
            // and the entry is added with type -1.
            if ((this.mnuAddType.Tag != null) && (this.mnuAddType.Tag.ToString() == "1"))
            {
                mnuAddType.Tag = null;
                (this.ParentForm as PatientData).AddIOEntry(-1);
                return;
            }

            Telerik.WinControls.UI.GridDataCellElement cell = this.grdType.CurrentCell;
            //Here RowIndex <--> Type
            (this.ParentForm as PatientData).AddIOEntry(cell.RowIndex, VueCentric.Context.HostDateTime);
        }

        private void tsApp_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void tsbSettings_Click(object sender, EventArgs e)
        {
            // Settings are applied again only when the dialog reports a change.
            var result = UserSettingsContainer.Execute(pd);
            if (result)
            {
                //Update GroupBox display properties.
                pd.CurrentUserSettings.Refresh();
                RefreshFormWithUserSettings();
            }
        }

        /// <summary>
        /// Refresh controls to display properly what user has persisted.
        /// </summary>
        void RefreshFormWithUserSettings()
        {
            //Which Statistical interval choice should we show as checked.
            var rd = this.pnlGridInterval.Controls.OfType<Telerik.WinControls.UI.RadRadioButton>().FirstOrDefault(r => r.Tag.ToString().Equals(pd.CurrentUserSettings.DefaultGroupInterval.ToString()));
            // The radio whose Tag text equals the saved interval is checked; if none matches,
            // rbGridInterval60 is checked.
            if (rd != null)
            {
                rd.IsChecked = true;
            }
            else
            {
                rbGridInterval60.IsChecked = true;
            }
            // Any saved grouping value other than "0" turns grouping on.
            tsGridGrouping.Value = pd.CurrentUserSettings.DefaultGroupingEnabled != "0";
            // Saved range defaults are split by MFunctions.U, and the second piece is the
            // description matched against the list.
            ClinicalRangeInpatientDefault = pd.CurrentUserSettings.DefaultInpatientClinicalRange.Piece(MFunctions.U, 2);
            ClinicalRangeOutpatientDefault = pd.CurrentUserSettings.DefaultOutpatientClinicalRange.Piece(MFunctions.U, 2);
            // With persistence off, the remembered range is dropped, so ResetCriteriaRange picks a
            // default.
            UserSelectedClinicalRange = pd.CurrentUserSettings.PersistClinicalRange ? UserSelectedClinicalRange : string.Empty;
            // ResetCriteriaRange already reloads through RefreshGrid when a patient is selected.
            ResetCriteriaRange(false);
            // A saved warn level replaces pd.WarnLevel only when it is above zero.
            pd.WarnLevel = (pd.CurrentUserSettings.DefaultWarnAtLevel > 0) ? pd.CurrentUserSettings.DefaultWarnAtLevel : pd.WarnLevel;
            // Reloads once more after construction; while constructing, insideInit skips this.
            if (!insideInit && VueCentric.Context.Patient.Handle > 0)
            {
                ClinicalRangeChange(lstDates);
            }
        }

        private void pnlDates_MouseDown(object sender, MouseEventArgs e)
        {
            // A right-click on the range panel shows the reset menu at the pointer.
            if (e.Button == MouseButtons.Right)
            {
                this.mnuCR.Show(this.pnlDates, e.Location);
            }
        }

        private void mnuCRResetDefault_Click(object sender, EventArgs e)
        {
            // Forgets the chosen range, so the next ResetCriteriaRange picks the default; nothing
            // reloads now.
            this.UserSelectedClinicalRange = string.Empty;
        }

        private void pnlDates_ToolTipTextNeeded(object sender, Telerik.WinControls.ToolTipTextNeededEventArgs e)
        {
            // "<Default>" is shown when no range is remembered.
            e.ToolTipText = "Clinical Range applied: " + (UserSelectedClinicalRange.IsNullOrWhiteSpace() ? "<Default>" : UserSelectedClinicalRange);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
