/*
 * 004's intake/output panel as the host runs it: the container created on thread 1 of a fresh
 * process, registered for context changes, on a shown form, for patients and visits of the session
 * stand-in; the server replacement holds the seed entries (DFN 7 an inpatient, DFN 5 an outpatient).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BEHInputOutput.DataModels;
using BEHInputOutput.Views;
using CIA_CSS;
using RENSAVIO.Common;
using RENSAVIO.Common.VueCentric;
using Telerik.WinControls.UI;
using Xunit;

namespace Enterprise.Tests
{
    public class InputOutputTests
    {
        /// <summary>
        /// As in the immunization tests, each access builds a new server object and returns its
        /// session.
        /// </summary>
        private static CSS_SessionClass Session => (CSS_SessionClass)new CSS_ServerClass().Session;

        /// <summary>
        /// Reads a private instance field by name through reflection; an unknown name makes
        /// GetField return null and the call throw.
        /// </summary>
        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Finds a public or private instance method by name and invokes it, which lets tests call
        /// event handlers directly.
        /// </summary>
        private static void Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);

        private static PatientDataContainer Open(int dfn, int visit)
        {
            // Installs a WinForms synchronization context so work the container posts comes back
            // to this thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var c = new PatientDataContainer();
            // Registered before any context change so the container receives the patient and
            // encounter changes.
            Session.RegisterObject(c);
            // The form is shown first, and the container is then docked to fill it.
            new Form { Size = new Size(1000, 600), Controls = { c } }.Show();
            c.Dock = DockStyle.Fill;
            Session.ChangePatient(dfn);
            // Jobs pass 0 as the visit for the case with no encounter.
            Session.ChangeEncounter(visit);
            return c;
        }

        /// <summary>
        /// Empty cells count as 0, so every row yields a number.
        /// </summary>
        private static decimal[] Column(RadGridView grid, int column) => grid.Rows.Select(r => Convert.ToDecimal(r.Cells[column].Value ?? 0m)).ToArray();

        /// <summary>Runs act, answering each message or report box it shows with the given result; gives back each box's texts.</summary>
        private static List<string> Answer(DialogResult result, Action act)
        {
            var shown = new List<string>();
            // Polls every 200 ms; ticks only run while act() pumps messages, such as inside a
            // dialog it opens.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) => {
                // Matches any form whose type name contains "MessageBox" or is exactly
                // "ReportBox".
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") || f.GetType().Name == "ReportBox");
                if (box == null) return;
                // Joins all private string fields of the box with "|", so callers check the result
                // with Contains.
                shown.Add(string.Join("|", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))));
                box.DialogResult = result;
                box.Close();
            };
            timer.Start();
            // Stopped in finally so later jobs get no ticks from this timer.
            try { act(); } finally { timer.Stop(); }
            return shown;
        }

        [Fact] public void RangesFillTotalsAndChartAndRefreshAndSaveEventReload() => UiThread.Run(PanelJob);
        private static void PanelJob()
        {
            var c = Open(7, 0);
            var pd = Field<PatientData>(c, "pd");
            var cw = Field<ChartFormWF>(pd, "cwForm");
            var totals = Field<RadGridView>(cw, "grdTotals");
            // No encounter: the outpatient default, the last 24 hours.
            UiThread.Pump(() => Column(totals, 0)[0] == 420);
            Assert.Equal(new decimal[] { 420, 600, 750, 270 }, Column(totals, 0));
            var dates = Field<ListBox>(cw, "lstDates");
            dates.SelectedIndex = 3;
            // Setting SelectedIndex does not run the Click handler, so the handler is called
            // directly.
            Call(cw, "lstDates_Click", dates, EventArgs.Empty);
            Assert.Equal(new decimal[] { 720, 2600, 1500, 1820 }, Column(totals, 0));
            // Column 1 now holds the totals of the previous range, which column 0 showed before.
            Assert.Equal(new decimal[] { 420, 600, 750, 270 }, Column(totals, 1));
            // A row click charts that row, one point per filled cell.
            var grid = Field<RadGridView>(cw, "grdData");
            grid.Rows[2].IsCurrent = true;
            // The handler charts the current row, so row 2 is made current first.
            Call(cw, "grdData_Click", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
            var chart = Field<System.Windows.Forms.DataVisualization.Charting.Chart>(cw, "cht");
            Assert.Equal(new double[] { 350, 400, 600, 150 }, chart.Series["Volume"].Points.Select(p => p.YValues[0]));
            Assert.Equal("Output", chart.Series["Volume"].LegendText);

            // The totals panel, once shown, loads on REFRESH.
            Field<SplitPanel>(pd, "splitPanel1").Collapsed = false;
            var left = Field<RadGridView>(pd, "grdPatientIOView");
            Session.EventFireLocal("REFRESH", "");
            UiThread.Pump(() => left.RowCount == 3);
            // Output is shown negative: the 750 output total becomes -750.
            Assert.Equal(new decimal[] { 420, 600, -750 }, Column(left, 1));
            Field<RadRadioButton>(pd, "rbAdmission").IsChecked = true;
            // The admission range gives 720, 2600 and -1500, the same figures column 0 showed for
            // that range.
            Assert.Equal(new decimal[] { 720, 2600, -1500 }, Column(left, 1));

            // A save elsewhere fires BEHOIO.7, and the panel reloads.
            Assert.True(RpcClient.CallBool("BEHOGMY SAVEIO", "7^" + DateFunctions.DateToFMDateStr(Context.HostDateTime) + ":21^" + DateFunctions.DateToFMDateStr(Context.HostDateTime.AddMinutes(-5)) + "^O^8:100:;"));
            // -1500 minus 100 gives -1600 once the panel has reloaded.
            UiThread.Pump(() => Column(left, 1)[2] == -1600);
        }

        [Fact] public void LegendAndPointClicksShowTheServersEntries() => UiThread.Run(DetailJob);
        private static void DetailJob()
        {
            var cw = Field<ChartFormWF>(Field<PatientData>(Open(7, 0), "pd"), "cwForm");
            UiThread.Pump(() => Column(Field<RadGridView>(cw, "grdTotals"), 0)[0] == 420);
            var grid = Field<RadGridView>(cw, "grdData");
            grid.Rows[2].IsCurrent = true;
            Call(cw, "grdData_Click", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
            var chart = Field<System.Windows.Forms.DataVisualization.Charting.Chart>(cw, "cht");
            // The chart is drawn first so HitTest has a layout to test against.
            chart.Refresh();
            // Scans even pixel coordinates over the whole chart and returns the first point whose
            // hit object is of type T.
            Point At<T>() => Enumerable.Range(0, chart.Width / 2).SelectMany(x => Enumerable.Range(0, chart.Height / 2).Select(y => new Point(2 * x, 2 * y)))
                .First(p => chart.HitTest(p.X, p.Y).Object is T);
            // Sends a left mouse-up at p, cancels the box it opens and requires exactly one box.
            string Click(Point p) => Answer(DialogResult.Cancel, () => Call(cw, "cht_MouseUp", chart, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0))).Single();
            // The legend: the output entries of the range.
            var legend = Click(At<System.Windows.Forms.DataVisualization.Charting.LegendItem>());
            Assert.Contains("TEST,GAMMA O entries", legend);
            Assert.Contains("750 ml (2 entries)", legend);
            Assert.DoesNotContain("Total I", legend);
            // A point: every entry of its day.
            var at = At<System.Windows.Forms.DataVisualization.Charting.DataPoint>();
            var point = (System.Windows.Forms.DataVisualization.Charting.DataPoint)chart.HitTest(at.X, at.Y).Object;
            var day = Click(at);
            // The date comes from the point's X value and is formatted with the invariant culture.
            Assert.Contains("entries of " + DateTime.FromOADate(point.XValue).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture), day);
            Assert.Contains(point.YValues[0].ToString("#,##0", System.Globalization.CultureInfo.InvariantCulture) + " ml", day);
        }

        [Fact] public void EnteredInErrorLeavesGridAndTotals() => UiThread.Run(EnteredInErrorJob);
        private static void EnteredInErrorJob()
        {
            // Visit 105 is an inpatient encounter, so the admission range is the default.
            var c = Open(7, 105);
            var cw = Field<ChartFormWF>(Field<PatientData>(c, "pd"), "cwForm");
            var totals = Field<RadGridView>(cw, "grdTotals");
            // An inpatient encounter: the inpatient default, the admission.
            UiThread.Pump(() => Column(totals, 0)[0] == 720);
            var points = Field<List<List<GridDataPoint>>>(cw, "DataPoints");
            // The single 240 ml entry in the first data row.
            var entry = points[0].Where(p => p != null).SelectMany(p => p.IO).Single(io => io.VolumeML == 240);
            // The menu item's Tag carries the entry; Yes confirms the one question expected.
            var asked = Answer(DialogResult.Yes, () => Call(cw, "_eieSubMenu_Click", new RadMenuItem { Tag = entry }, EventArgs.Empty));
            Assert.Single(asked);
            // The first and last totals both drop by 240: 720 to 480 and 1820 to 1580.
            Assert.Equal(new decimal[] { 480, 2600, 1500, 1580 }, Column(totals, 0));
            Assert.DoesNotContain(points[0].Where(p => p != null).SelectMany(p => p.IO), io => io.IEN == entry.IEN);
        }

        [Fact] public void EditAsTheEditDialogSendsItChangesTheEntryAtItsLocation() => UiThread.Run(EditJob);
        private static void EditJob()
        {
            var c = Open(7, 105);
            var cw = Field<ChartFormWF>(Field<PatientData>(c, "pd"), "cwForm");
            var totals = Field<RadGridView>(cw, "grdTotals");
            UiThread.Pump(() => Column(totals, 0)[0] == 720);
            var points = Field<List<List<GridDataPoint>>>(cw, "DataPoints");
            var io = points[0].Where(p => p != null).SelectMany(p => p.IO).Single(x => x.Comment == "with meds");
            // IOEditWPF is read-only unless the entry's location is the encounter's.
            Assert.Equal((uint)Context.Encounter.Location, io.LocationIEN);
            // What IOEditWPF.btnOk_Click sends, then the reload mnuEdit_Click runs on success.
            RpcClient.CallString("BEHOGMY EDIT", io.IEN, "7" + MFunctions.U + io.LocationIEN + MFunctions.U + DateFunctions.DateToFMDateStr(io.CaptureDate)
                + MFunctions.U + io.RawData.Piece(MFunctions.U, 2).Piece(":", 1) + MFunctions.U + io.MethodTypeIEN + ":" + 200d + ":" + "after meds");
            // Reloads the selected range as the edit menu does after a successful save.
            Call(cw, "ClinicalRangeChange", Field<ListBox>(cw, "lstDates"));
            // The first total changes from 720 to 740 once the volume is 200.
            Assert.Equal(740, Column(totals, 0)[0]);
            var edited = Field<List<List<GridDataPoint>>>(cw, "DataPoints")[0].Where(p => p != null).SelectMany(p => p.IO).Single(x => x.IEN == io.IEN);
            Assert.Equal("after meds", edited.Comment);
            Assert.Equal(io.CaptureDate, edited.CaptureDate);
        }

        [Fact] public void EntryDialogSendsCommentsWithoutTheRecordsDelimiters() => UiThread.Run(EntryJob);
        private static void EntryJob()
        {
            var pd = Field<PatientData>(Open(7, 105), "pd");
            var input = new IOInput { MyParentForm = pd };
            input.Show();
            Field<RadRadioButton>(input, "rbOutput").IsChecked = true;
            Field<RadSpinEditor>(input, "udUrine").Value = 250;
            Field<RadTextBox>(input, "tbUrine").Text = "dark; 2:00";
            Call(input, "btnOk_Click", null, EventArgs.Empty);
            var cw = Field<ChartFormWF>(pd, "cwForm");
            // "dark; 2:00" must come back as "dark 200", with the semicolon and colon removed.
            UiThread.Pump(() => Field<List<List<GridDataPoint>>>(cw, "DataPoints").SelectMany(r => r.Where(p => p != null)).SelectMany(p => p.IO).Any(x => x.Comment == "dark 200"));
        }

        [Fact] public void BalanceExplanationReadsSignOfLargeBalances() => UiThread.Run(BalanceJob);
        private static void BalanceJob()
        {
            var pd = Field<PatientData>(Open(7, 0), "pd");
            // The sign is read from the button text: 1,820 gives positive, -1,500 negative and 0
            // neutral.
            var said = new[] { "Fluid difference: 1,820", "Fluid difference: -1,500", "Fluid difference: 0" }
                .Select(t => Answer(DialogResult.OK, () => Call(pd, "DifferenceButton_Click", new RadButtonElement { Text = t }, EventArgs.Empty)).Single()).ToList();
            Assert.Contains("positive", said[0]);
            Assert.Contains("negative", said[1]);
            Assert.Contains("neutral", said[2]);
            // A right-click on the balance row opens no menu, and the next encounter still resets the range.
            var cw = Field<ChartFormWF>(pd, "cwForm");
            UiThread.Pump(() => Column(Field<RadGridView>(cw, "grdTotals"), 0)[0] == 420);
            var grid = Field<RadGridView>(cw, "grdData");
            // Calls the inner grid's protected handler with a right click on column 1, row 3.
            typeof(DataGridView).GetMethod("OnCellMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<DataGridView>(grid, "_view"),
                new object[] { new DataGridViewCellMouseEventArgs(1, 3, 5, 5, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0)) });
            // Changing the encounter to 105 must switch the totals to the inpatient range, 720.
            Session.ChangeEncounter(105);
            UiThread.Pump(() => Column(Field<RadGridView>(cw, "grdTotals"), 0)[0] == 720);
        }

        [Fact] public void EntryWithoutEncounterOrAtAnotherLocationIsRefused() => UiThread.Run(NoEncounterJob);
        private static void NoEncounterJob()
        {
            var pd = Field<PatientData>(Open(5, 0), "pd");
            // With no encounter the entry is refused; visit 101 is then refused as well.
            Assert.Contains("For data entry", Answer(DialogResult.OK, () => pd.AddIOEntry()).Single());
            Session.ChangeEncounter(101);
            Assert.Contains("For data entry", Answer(DialogResult.OK, () => pd.AddIOEntry()).Single());
        }
    
        [Fact] public void SettingsSavedAsThePaneSavesThemAreReadBackAndAppliedThenCleared() => UiThread.Run(SettingsJob);
        private static void SettingsJob()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Session.ChangePatient(7);
            // The calls UserSettingsPane.StoreParameters makes.
            RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY WARN AT LEVEL", 800d, "USR");
            RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY GROUPING ENABLED", "N", "USR");
            RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY DEFAULT CLINICAL RANGE", "H8", "USR", "I");
            RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY INTAKE DEFAULT ITEM", "`2", "USR");
            RpcClient.CallString("BEHOGMY DUSRXPAR", null, "BEHOGMY EXCLUDE IV TYPES");
            RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY EXCLUDE IV TYPES", "6", "USR", 1);
            var user = new UserSettings { UserLevel = true };
            user.Refresh();
            // The stored "N" reads back as "0".
            Assert.Equal("0", user.DefaultGroupingEnabled);
            // The stored "H8" reads back with its label as "H8^Last 8 hrs".
            Assert.Equal("H8^Last 8 hrs", user.DefaultInpatientClinicalRange);
            // The stored "`2" reads back as "2".
            Assert.Equal("2", user.DefaultIntakeItem);
            Assert.Equal(new[] { "6" }, user.exludeIVItems.Select(i => i.ID));
            var types = new ArrayList();
            RpcClient.CallList("BEHOGMY GETTYPES", types);
            var items = types.Cast<string>().Select(t => GMRYTypeItem.GetGMRYItem(t)).ToList();
            Assert.Equal(new[] { "2" }, items.Where(i => i.Default).Select(i => i.ID));
            Assert.Equal(new[] { "6" }, items.Where(i => i.Disabled).Select(i => i.ID));

            // A panel opened now applies them: the user's inpatient range, no grouping, the warning level.
            var c = Open(7, 105);
            var pd = Field<PatientData>(c, "pd");
            var cw = Field<ChartFormWF>(pd, "cwForm");
            // Waits until the panel has applied a range.
            UiThread.Pump(() => Field<ListBox>(cw, "lstDates").SelectedItem != null);
            Assert.Equal(new decimal[] { 240, 500, 350, 390 }, Column(Field<RadGridView>(cw, "grdTotals"), 0));
            Assert.False(Field<RadToggleSwitch>(cw, "tsGridGrouping").Value);
            // The warning level stored above, 800, reaches the panel.
            Assert.Equal(800, pd.WarnLevel);

            // Clear: the user's own settings go, the defaults above them stay.
            RpcClient.CallString("BEHOGMY DUSRXPAR");
            user.Refresh();
            // After clearing, every user value is empty and the warning level is 0.
            Assert.Equal(new[] { "", "", "", "" }, new[] { user.DefaultGroupingEnabled, user.DefaultInpatientClinicalRange, user.DefaultIntakeItem, user.DefaultWarnAtLevel == 0 ? "" : "x" });
            Assert.Empty(user.exludeIVItems);
        }

        [Fact] public void ToolbarButtonEnablesOnPatientAndOpensThePanel() => UiThread.Run(ButtonJob);
        private static void ButtonJob()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var b = new PatientDataButton();
            Session.RegisterObject(b);
            new Form { Size = new Size(200, 100), Controls = { b } }.Show();
            // Disabled until a patient is selected.
            Assert.False(b.Button.Enabled);
            Session.ChangePatient(7);
            Assert.True(b.Button.Enabled);
            b.Button.PerformClick();
            // The click must open exactly one popup.
            var popup = Application.OpenForms.OfType<PatientDataPopup>().Single();
            var totals = Field<RadGridView>(Field<ChartFormWF>(Field<PatientData>(popup, "pd"), "cwForm"), "grdTotals");
            UiThread.Pump(() => Column(totals, 0)[0] != 0);
            Assert.Equal(new decimal[] { 420, 600, 750, 270 }, Column(totals, 0));
        }
    }
}
