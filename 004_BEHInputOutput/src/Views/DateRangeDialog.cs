/*
 * Asks for a start and an end date for the chart's "Date Range" choice. Execute takes and gives
 * back both as FileMan date strings; an empty or unreadable string starts the picker at today. The
 * end may not lie before the start: OK stays disabled until it doesn't.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RENSAVIO.Common;

namespace BEHInputOutput.Views
{
    public class DateRangeDialog : Form
    {
        private readonly DateTimePicker dtpStart = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd-MMM-yyyy", Location = new Point(90, 12), Width = 150 };
        private readonly DateTimePicker dtpEnd = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd-MMM-yyyy", Location = new Point(90, 42), Width = 150 };
        private readonly Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(84, 78) };
        private readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(165, 78) };

        public DateRangeDialog()
        {
            Text = "Date Range";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(255, 112);
            Controls.Add(new Label { Text = "Start date:", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Text = "End date:", Location = new Point(12, 45), AutoSize = true });
            Controls.AddRange(new Control[] { dtpStart, dtpEnd, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            dtpStart.ValueChanged += (s, e) => btnOk.Enabled = dtpEnd.Value.Date >= dtpStart.Value.Date;
            dtpEnd.ValueChanged += (s, e) => btnOk.Enabled = dtpEnd.Value.Date >= dtpStart.Value.Date;
        }

        /// <summary>
        /// True when OK was pressed; startFM and endFM then hold the picked days as FileMan dates.
        /// </summary>
        public static bool Execute(ref string startFM, ref string endFM)
        {
            using (var dlg = new DateRangeDialog())
            {
                dlg.dtpStart.Value = _date(startFM);
                dlg.dtpEnd.Value = _date(endFM);
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                startFM = DateFunctions.DateToFMDateStr(dlg.dtpStart.Value.Date);
                endFM = DateFunctions.DateToFMDateStr(dlg.dtpEnd.Value.Date);
                return true;
            }
        }

        private static DateTime _date(string fm)
        {
            try
            {
                return string.IsNullOrEmpty(fm) ? DateTime.Today : DateFunctions.FMDateStrToDate(fm);
            }
            catch (FormatException)
            {
                return DateTime.Today;
            }
        }
    }
}
