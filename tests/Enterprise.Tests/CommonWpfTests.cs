/*
 * Drives the view models and static helpers behind the WPF debug-options screen, typed date entry,
 * the enum selector and the float box, and checks that a message service can be unregistered,
 * without showing any window. Logic held in a control's property callbacks or private static
 * methods is reached through dependency-property metadata or reflection by member name, so
 * renaming such a member breaks these tests at run time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using RENSAVIO.Common.Debugging.Views;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Logging.Loggers;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.UI.Controls;
using RENSAVIO.Common.Util;
using RENSAVIO.Common.VueCentric;
using Xunit;
using static RENSAVIO.Common.DateFunctions;

namespace Enterprise.Tests
{
    /// <summary>
    /// The non-visual logic behind vcCommon's WPF screens and controls (WPF itself doesn't run here).
    /// </summary>
    public class CommonWpfTests
    {
        [Fact] public void DebugOptionsAddPauseAndRemoveALoggerAndSetTheDebugLevelAndTheLogFollows() => UiThread.Run(DebugOptionsJob);
        private static void DebugOptionsJob()
        {
            // Debug starts off, so the first Debug line must be dropped. AddLoggerVm is given
            // ActiveLoggers.Add, so a saved logger appears in the options list that is searched
            // later.
            var options = new DebugOptionsViewModel { DebugEnabled = false };
            var add = new AddLoggerVm(options.ActiveLoggers.Add);
            // A subset check: the three logger types must be offered, and others may be too.
            Assert.Subset(new HashSet<Type>(add.AvailableLoggerTypes), new HashSet<Type> { typeof(FileLogger), typeof(StdOutLogger), typeof(DebuggerOutputLogger) });
            var console = Console.Out;
            // Console output goes to a StringWriter so the StdOutLogger's lines can be read; the
            // finally restores the console even if a step throws.
            var stdout = new StringWriter();
            Console.SetOut(stdout);
            try
            {
                add.SelectedLoggerType = typeof(StdOutLogger);
                add.SaveCommand.Execute(null);
                LogService.Debug("hidden detail");
                LogService.Info("visit saved");
                options.DebugEnabled = true;
                LogService.Debug("shown detail");
                var stdOut = options.ActiveLoggers.Single(l => l.LoggerType == typeof(StdOutLogger));
                // A paused logger drops the message. Unpausing before deletion shows that removal,
                // not the pause, keeps out the last line.
                stdOut.Paused = true;
                LogService.Info("while paused");
                stdOut.Paused = false;
                options.DeleteLoggerCommand.Execute(stdOut);
                LogService.Info("after removal");
            }
            finally { Console.SetOut(console); }

            var text = stdout.ToString();
            Assert.Contains("visit saved", text);
            Assert.Contains("shown detail", text);
            Assert.DoesNotContain("hidden detail", text);
            Assert.DoesNotContain("while paused", text);
            Assert.DoesNotContain("after removal", text);
            Assert.DoesNotContain(options.ActiveLoggers, l => l.LoggerType == typeof(StdOutLogger));
        }

        [Fact] public void ASecondSingleInstanceLoggerIsRefused() => UiThread.Run(SingleInstanceJob);
        private static void SingleInstanceJob()
        {
            // With a StdOutLogger already registered, choosing that type again fills
            // CannotAddMessage and disables Save.
            LogService.AddLogger<StdOutLogger>();
            var add = new AddLoggerVm();
            add.SelectedLoggerType = typeof(StdOutLogger);
            Assert.NotNull(add.CannotAddMessage);
            Assert.False(add.SaveCommand.CanExecute(null));
        }

        [Fact] public void TypedDateTimeIsReadAbsoluteOrRelativeToTheHostTime() => UiThread.Run(TypedDateJob);
        private static void TypedDateJob()
        {
            // Relative forms are measured from the host time read here. t-1@0800 is 08:00 on the
            // day before the host date, and N+90 is 90 minutes after the host time, with a
            // minute's slack either side. An hour of 25 and plain words both fail.
            var host = Context.HostDateTime;
            Assert.True(TryParseAbsoluteOrRelative("01/15/2024 14:30", out var typed));
            Assert.Equal(new DateTime(2024, 1, 15, 14, 30, 0), typed);
            Assert.True(TryParseAbsoluteOrRelative("t-1@0800", out typed));
            Assert.Equal(host.Date.AddDays(-1).AddHours(8), typed);
            Assert.True(TryParseAbsoluteOrRelative("N+90", out typed));
            Assert.InRange((typed - host).TotalMinutes, 89, 91);
            Assert.False(TryParseAbsoluteOrRelative("T@2500", out typed));
            Assert.False(TryParseAbsoluteOrRelative("yesterday", out typed));
        }

        [Fact]
        public void EnumFilterRerunsOverTheListOnRequest()
        {
            var locked = false;
            // The filter's action sets IsEnabled on each item; while locked, only the item with
            // value 0 stays enabled. SetTarget runs it once, and RequestRefilter runs it again
            // after the captured flag changes.
            var filter = new EnumSelectorFilter(item => item.IsEnabled = !locked || (int)item.Value == 0);
            var items = new[] { new EnumSelectorItem(0, "Historical"), new EnumSelectorItem(1, "Current") };
            filter.SetTarget(items);
            Assert.All(items, i => Assert.True(i.IsEnabled));
            locked = true;
            filter.RequestRefilter();
            Assert.Equal(new[] { true, false }, items.Select(i => i.IsEnabled));
        }

        [SortEnumBy(EnumSortField.SortOrder)]
        private enum Status { [SortOrder(2)] Current, [SortOrder(1)] Historical, NotDone }

        [Fact]
        public void EnumItemsFollowTheirSortOrderAndUnorderedOnesComeLast()
        {
            // EnumSelector sorts in its EnumType change handler, which WPF calls and Mono's WindowsBase doesn't.
            var sort = typeof(EnumSelector).GetMethod("_sort", BindingFlags.NonPublic | BindingFlags.Static);
            var items = Enum.GetValues(typeof(Status)).Cast<object>().Select(v => new EnumSelectorItem(v, v.ToString())).ToList();
            string[] Sorted(bool reverse) => ((IEnumerable<EnumSelectorItem>)sort.Invoke(null, new object[] { items, typeof(Status), reverse })).Select(i => i.Description).ToArray();
            // Historical has order 1, Current 2 and NotDone none. The forward sort gives
            // Historical, Current, NotDone; the reverse turns the whole list round, so NotDone
            // comes first.
            Assert.Equal(new[] { "Historical", "Current", "NotDone" }, Sorted(false));
            Assert.Equal(new[] { "NotDone", "Current", "Historical" }, Sorted(true));
        }

        [Fact]
        public void FloatTextFollowsTheParseRulesAndIsClampedToTheBounds()
        {
            // FloatBox's property callbacks are called here as WPF calls them; Mono's WindowsBase only stores values.
            var box = new FloatBox { MinValue = -1, MaxValue = 5, DecimalPlaces = 2 };
            // Runs the DecimalPlaces changed callback with 0 → 2 so the box uses two places before
            // the coercion checks.
            FloatBox.DecimalPlacesProperty.GetMetadata(box).PropertyChangedCallback(box, new DependencyPropertyChangedEventArgs(FloatBox.DecimalPlacesProperty, 0, 2));
            var coerce = FloatBox.RawTextProperty.GetMetadata(box).CoerceValueCallback;
            // 4.2345 is cut to 4.23, and a lone point becomes 0. A trailing point stays on 3. but
            // goes on 5., which equals MaxValue. Leading zeros leave 007 as 7, which coercion does
            // not clamp to MaxValue. 0.00 is unchanged, and non-numeric text becomes 0.
            Assert.Equal(new object[] { "4.23", "0.", "3.", "5", "7", "0.00", "0" }, new[] { "4.2345", ".", "3.", "5.", "007", "0.00", "abc" }.Select(s => coerce(box, s)));
            var clamp = typeof(FloatBox).GetMethod("_clampValue", BindingFlags.NonPublic | BindingFlags.Instance);
            (bool, double) Clamp(double input) { var args = new object[] { input, null }; return ((bool)clamp.Invoke(box, args), (double)args[1]); }
            // _clampValue returns whether the value had to change and writes the result into the
            // second slot of the invoke array: 12 → 5 and -3 → -1 are clamped, while 2.5 lies
            // within the bounds.
            Assert.Equal((true, 5.0), Clamp(12));
            Assert.Equal((true, -1.0), Clamp(-3));
            Assert.Equal((false, 2.5), Clamp(2.5));
        }

        private class CountingService : IMessageService
        {
            public readonly List<string> Shown = new List<string>();
            public InteractionResult Ask(string message, QuestionType qType, string title = null, bool isWarning = false) => InteractionResult.NoResponse;
            public void InfoMessage(string message, string title = null) => Shown.Add(message);
            public void WarnMessage(string message, string title = null) => Shown.Add(message);
            public void ErrorMessage(string message, string title = null) => Shown.Add(message);
            public void ErrorMessage(string message, Exception ex, string title = null) => Shown.Add(message);
        }

        [Fact] public void UnregisteringAServiceTypeRemovesEachOfItsInstances() => UiThread.Run(UnregisterJob);
        private static void UnregisterJob()
        {
            var first = new CountingService();
            var second = new CountingService();
            MessageService.RegisterService(first);
            MessageService.RegisterService(second);
            // Unregistering by type removes both instances, so the info message reaches neither.
            MessageService.UnRegister<CountingService>();
            MessageService.InfoMessage("no one hears this");
            Assert.Empty(first.Shown.Concat(second.Shown));
        }
    }
}
