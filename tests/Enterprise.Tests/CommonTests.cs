/*
 * Checks the shared library's date conversions and its caret-piece and comma-list helpers
 * directly. Jobs run through UiThread.Run cover the parts that need the host session: the file log
 * started by the first use of Context, delivery of local events to subscribers, the three ways of
 * calling the server, a parameter round trip and the Windows Forms error box. Asynchronous results
 * are awaited by passing a condition to UiThread.Pump.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common.VueCentric.Events;
using Xunit;

namespace Enterprise.Tests
{
    public class CommonTests
    {
        [Fact]
        public void FileManDateTimeRoundTrips()
        {
            // FileMan keeps the year less 1700 in the first three digits (324 here), then month
            // and day, and the time after the point as HHMMSS. Converting back must give the same
            // DateTime, seconds included.
            var t = new DateTime(2024, 1, 15, 14, 30, 5);
            Assert.Equal("3240115.143005", DateFunctions.DateToFMDateStr(t));
            Assert.Equal(t, DateFunctions.FMDateStrToDate("3240115.143005"));
        }

        [Fact]
        public void TypedAfternoonTimeKeepsItsHourInFileMan()
            => Assert.Equal("3240115.143000", DateFunctions.DateToFMDateStr("01/15/2024 14:30", true));

        /// <summary>
        /// 66854 counts the days and 52205 the seconds after midnight: 52205 = 14×3600 + 30×60 + 5,
        /// which gives 14:30:05.
        /// </summary>
        [Fact]
        public void DollarHDateCountsDaysFrom1840AndAddsSeconds()
            => Assert.Equal(new DateTime(2024, 1, 15, 14, 30, 5), DateFunctions.HODateToDate("66854,52205"));

        [Fact]
        public void DayMonthYearTextIsReadAsDate()
        {
            var d = DateTime.MinValue;
            Assert.True(DateFunctions.IsDate2("15-Jan-2024", ref d));
            Assert.Equal(new DateTime(2024, 1, 15), d);
            Assert.False(DateFunctions.IsDate("soon", ref d));
        }

        [Fact]
        public void FileManMidnightIsTheNextDay()
            => Assert.Equal(new DateTime(2024, 2, 1), DateFunctions.FMStringToDate("3240131.24"));

        [Fact]
        public void FileManDateNormalizesWithTwentyFourHourTime()
            => Assert.Equal("01/15/2024 14:30", DateFunctions.NormalizeDate("3240115.143", true));

        [Fact]
        public void PieceFormsFollowDollarPiece()
        {
            // Pieces count from 1, with ^ as the default delimiter. A piece past the end gives an
            // empty string, and the range form with int.MaxValue returns piece 2 onward with its
            // delimiters kept.
            Assert.Equal("b", "a^b^c".Piece(2));
            Assert.Equal("b^c", "a^b^c".Piece(MFunctions.U, 2, int.MaxValue));
            Assert.Equal("", "a~b".Piece(3, "~"));
            Assert.Equal("a", "a;b".Piece(";"));
        }

        [Fact]
        public void ListReplySplitsAtCommasOutsideQuotes()
        {
            var list = new ArrayList();
            // Quotes protect commas and carets inside an item, and a doubled quote inside quotes
            // stands for one quote. The return value is the number of items added.
            Assert.Equal(3, Utility.CommaTextToList("1^a,\"2^b,c\",\"say \"\"hi\"\"\"", list));
            Assert.Equal(new object[] { "1^a", "2^b,c", "say \"hi\"" }, list.ToArray());
        }
    
        [Fact] public void FirstUseOfContextStartsTheFileLog() => UiThread.Run(FileLogJob);
        private static void FileLogJob()
        {
            Assert.NotNull(Context.Session);
            var mark = Guid.NewGuid().ToString();
            LogService.Info(mark);
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GARRALIN", "RPMSEHR", "Logs");
            // Each log file is opened with FileShare.ReadWrite because the logger may still hold
            // it open for writing.
            Assert.Contains(Directory.GetFiles(dir, "EhrFileLog_*.log"), f => {
                using (var r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return r.ReadToEnd().Contains(mark);
            });
        }

        [Fact] public void HostEventReachesExactAndDottedPrefixSubscribersOnly() => UiThread.Run(HostEventJob);
        private static void HostEventJob()
        {
            var got = new List<string>();
            var events = new VcEvents(typeof(CommonTests));
            // Of the four names, only the exact name and the prefix ending at a dot receive the
            // event. PCC.1.I shares leading text but not a dot boundary, and PCC.1.IMM.X is longer
            // than the event. Each handler captures its own name, since foreach gives a fresh
            // variable per iteration.
            foreach (var name in new[] { "PCC.1", "PCC.1.IMM", "PCC.1.I", "PCC.1.IMM.X" })
                events.Subscribe(name, (t, s) => got.Add(name + ":" + t + ":" + s));
            Context.Session.EventFireLocal("PCC.1.IMM", "42");
            UiThread.Pump(() => got.Count >= 2);
            // Sorting ordinally makes the check independent of delivery order.
            Assert.Equal(new[] { "PCC.1.IMM:PCC.1.IMM:42", "PCC.1:PCC.1.IMM:42" }, got.OrderBy(x => x, StringComparer.Ordinal));
        }

        [Fact] public void CallAsyncCallAndBackgroundCallReachTheServerAndReturn() => UiThread.Run(CallsJob);
        private static void CallsJob()
        {
            var today = ((int)Context.FMToday).ToString();
            Assert.StartsWith(today, RpcClient.CallString("ORWD DT", "N"));
            string async = null, background = null;
            // The async form returns a positive number at once and hands the reply to its callback
            // later. The pump waits for both callbacks.
            Assert.True(RpcClient.CallStringAsync("ORWD DT", new object[] { "N" }, r => async = r) > 0);
            RpcClient.BackgroundCallString("ORWD DT", r => background = r, "N");
            UiThread.Pump(() => async != null && background != null);
            Assert.StartsWith(today, async);
            Assert.StartsWith(today, background);
        }

        [Fact] public void ParameterSetWithSetparReadsBackWithGetpar() => UiThread.Run(ParameterJob);
        private static void ParameterJob()
        {
            RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY WARN AT LEVEL", "7", "USR");
            Assert.Equal("7", RpcClient.CallString("CIAVMRPC GETPAR", "BEHOGMY WARN AT LEVEL", "USR"));
        }

        [Fact] public void ErrorMessageShowsAWindowsFormsBox() => UiThread.Run(ErrorBoxJob);
        private static void ErrorBoxJob()
        {
            string shown = null;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            // ErrorMessage blocks in a modal box. The timer ticks inside that box's message loop,
            // finds the form by its caption and closes it; without it the call would never return
            // and the job would hang.
            timer.Tick += (s, e) => {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Save failed");
                if (box == null) return;
                shown = box.Text;
                box.Close();
            };
            timer.Start();
            MessageService.RegisterService<MessageBoxService>();
            MessageService.ErrorMessage("The visit is locked", "Save failed");
            timer.Stop();
            Assert.Equal("Save failed", shown);
        }
    }
}
