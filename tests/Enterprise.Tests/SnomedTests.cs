/*
 * 008's lookup service as a program calls it: created on thread 1 of a fresh process over the host's
 * session, each Execute form opens its lookup dialog, on which the test acts as the user (picks a
 * term found, or cancels), then reads the returned caret string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BEHSNMDSvc;
using IndianHealthService.SNOMEDCTSearch;
using Xunit;

namespace Enterprise.Tests
{
    public class SnomedTests
    {
        /// <summary>Once the lookup dialog has found terms, picks the one starting with pick (none: cancels); returns the terms it saw.</summary>
        private static List<string> User(string pick)
        {
            var seen = new List<string>();
            var ticks = 0;
            // A Windows Forms timer ticks on this thread only while messages are pumped, which
            // happens inside the modal lookup dialog's loop; so User must be called before the
            // Execute call that opens the dialog, since that call blocks until the dialog closes.
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                var f = Application.OpenForms.OfType<LookupForm>().FirstOrDefault(x => x.Visible);
                // Matching the exact type ListBox skips controls derived from it; First throws if
                // the dialog has no plain ListBox.
                var list = f == null ? null : Controls(f).OfType<ListBox>().First(l => l.GetType() == typeof(ListBox));
                // With a pick, an empty list is retried for up to 100 ticks (about five seconds at
                // 50 ms) before acting anyway; a cancel (pick null) acts on the first tick that
                // finds the list, and no visible dialog means waiting on.
                if (list == null || pick != null && list.Items.Count == 0 && ++ticks < 100) return;
                // Disposing stops the timer, so each User call acts on one dialog only.
                t.Dispose();
                seen.AddRange(list.Items.Cast<object>().Select(i => i.ToString()));
                // FindIndex gives -1 when pick is null or nothing matches, which clears the
                // selection; for pick "Depressive" over the two terms checked in SubListJob, the
                // index is 1 and OK is clicked.
                list.SelectedIndex = seen.FindIndex(i => pick != null && i.StartsWith(pick));
                if (list.SelectedIndex < 0) f.CancelButton.PerformClick();
                else Controls(f).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
            t.Start();
            // The list is filled only on a later tick, so callers read it after the Execute call
            // returns.
            return seen;
        }

        /// <summary>
        /// Walks depth first, yielding each child before its own descendants.
        /// </summary>
        private static IEnumerable<Control> Controls(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x)));

        /// <summary>
        /// Each job is a static method, because UiThread.Run looks it up by name in a new process.
        /// </summary>
        [Fact] public void FreeTextSearchReturnsTheChosenDescriptionConceptAndIcdCodes() => UiThread.Run(ExecuteJob);
        private static void ExecuteJob()
        {
            User("Type 2 diabetes");
            Assert.Equal("1000201^44054006^Type 2 diabetes mellitus^250.00|250.02", new SNMDSVC().Execute("diabetes"));
        }

        [Fact] public void SubListSearchesWithinTheSelectedSubsetsOfItsLines() => UiThread.Run(SubListJob);
        private static void SubListJob()
        {
            var seen = User("Depressive");
            Assert.Equal("1000401^35489007^Depressive disorder^311",
                new SNMDSVC().ExecuteSubList("IHS PROBLEM LIST\r\nBEHAVIORAL HEALTH\r\nED DIAGNOSIS", "BEHAVIORAL HEALTH\r\nED DIAGNOSIS", "disorder"));
            Assert.Equal(new[] { "Anxiety disorder  (197480006)", "Depressive disorder  (35489007)" }, seen);
        }

        [Fact] public void Icd9LookupReturnsTheMappedConceptAndTheCode() => UiThread.Run(Icd9Job);
        private static void Icd9Job()
        {
            User("Osteoarthritis");
            Assert.Equal("1000701^239873007^Osteoarthritis of knee^715.96", new SNMDSVC().ExecuteICD9toSNMD("715.96", "", ""));
        }

        [Fact] public void LateralityReturnsItsChoicesStatusAndEpisodicity() => UiThread.Run(LateralityJob);
        private static void LateralityJob()
        {
            User("Osteoarthritis");
            Assert.Equal("1000701^239873007^Osteoarthritis of knee^715.96|715.16^7771000|24028007|51440002~Left|Right|Bilateral^True^Chronic^False",
                new SNMDSVC().ExecuteLaterality("knee", true));
        }

        [Fact] public void CancelReturnsEmptyPiecesAndTheIcd9Code() => UiThread.Run(CancelJob);
        private static void CancelJob()
        {
            // One service instance serves three dialogs in turn, each armed by its own User call
            // just before it opens.
            var svc = new SNMDSVC();
            User(null);
            Assert.Equal("^^^", svc.Execute("asthma"));
            User(null);
            Assert.Equal("^^^493.90", svc.ExecuteICD9toSNMD("493.90", "", ""));
            User(null);
            Assert.Equal("^^^^~^False^^False", svc.ExecuteLaterality("ear", true));
        }
    }
}
