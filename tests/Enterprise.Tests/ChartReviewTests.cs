/*
 * 002's chart review buttons as the host runs them: created on thread 1 of a fresh process for a
 * patient and visit of the session stand-in, put on a shown form and registered for context changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BEHChartReview;
using CIA_CSS;
using RENSAVIO.Common.Service.Message;
using Xunit;

namespace Enterprise.Tests
{
    public class ChartReviewTests
    {
        /// <summary>
        /// Each read makes a new CSS_ServerClass and casts its Session. The jobs use these reads as
        /// one session: they change patient through one read, then register, sign or fire events
        /// through others.
        /// </summary>
        private static CSS_SessionClass Session => (CSS_SessionClass)new CSS_ServerClass().Session;

        private static ChartReview Open(int dfn, int visit)
        {
            // A Windows Forms synchronization context is installed first so work posted back to
            // this thread can run while UiThread.Pump waits. Patient and visit are set before the
            // control is built and registered. The form is shown because PerformClick does nothing
            // on a control that is not visible.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Session.ChangePatient(dfn);
            Session.ChangeEncounter(visit);
            var cr = new ChartReview();
            Session.RegisterObject(cr);
            new Form { Size = new Size(300, 100), Controls = { cr } }.Show();
            return cr;
        }

        /// <summary>Activates the button (no pointer entered it) and the popup menu item, as the UI does.</summary>
        private static void Choose(ChartReview cr, string item)
        {
            // Clicks btnPL to open its menu, then reads the private ToolStripMenuItem field named
            // by item and clicks it. An item that matches no field makes GetField return null, and
            // the job throws.
            cr.btnPL.PerformClick();
            ((ToolStripMenuItem)typeof(ChartReview).GetField(item, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cr)).PerformClick();
        }

        [Fact] public void NoActiveQueuesNoActiveAndReviewedForSigning() => UiThread.Run(NoActiveJob);
        private static void NoActiveJob()
        {
            var cr = Open(6, 104);
            Choose(cr, "NoActive");
            Assert.Equal("[RN]", cr.btnPL.Text.Trim());
            var signed = new List<string>();
            // The handler is added after the choice, so only the SIGN events raised by Sign are
            // collected, in the order they are delivered.
            Session.EventCallback += (type, stub) => { if (type == "SIGN") signed.Add(stub); };
            Session.Sign();
            UiThread.Pump(() => signed.Count == 2);
            Assert.Equal(new[] { "3^100^1", "1^100^1" }, signed);
        }

        [Fact] public void SignSavesReviewAndVisitShowsIt() => UiThread.Run(SignJob);
        private static void SignJob()
        {
            var cr = Open(5, 101);
            Choose(cr, "Reviewed");
            Session.Sign();
            // Waits until the brackets drop after signing. The visit switches below then show the
            // review is kept per visit: 102 reads Needs Rvw, compared untrimmed.
            UiThread.Pump(() => cr.btnPL.Text.Trim() == "R");
            Session.ChangeEncounter(102);
            Assert.Equal("Needs Rvw", cr.btnPL.Text);
            Session.ChangeEncounter(101);
            Assert.Equal("R", cr.btnPL.Text.Trim());
        }

        [Fact] public void ChartReviewEventIsSavedOnEncounterChangeAndRefreshRereadsActiveData() => UiThread.Run(UpdatedJob);
        private static void UpdatedJob()
        {
            var cr = Open(5, 101);
            // The event's data ends with the open visit's VisitStr; the pump waits until the
            // button shows [U].
            Session.EventFireRemote("CHARTREVIEW", "P^U^" + Session.Visit.VisitStr, "");
            UiThread.Pump(() => cr.btnPL.Text.Trim() == "[U]");
            Session.ChangeEncounter(102);
            Session.ChangeEncounter(101);
            Assert.Equal("U", cr.btnPL.Text.Trim());
            // Clearing the first flag by hand lets the pump tell that REFRESH reread the active
            // data.
            cr.HasActiveData[0] = false;
            Session.EventFireLocal("REFRESH", "");
            UiThread.Pump(() => cr.HasActiveData[0]);
        }

        /// <summary>
        /// Records error messages only: questions get NoResponse, and info and warnings are
        /// dropped. EAndMTests shares one instance through a static field, so its Shown keeps
        /// everything recorded in the process.
        /// </summary>
        internal class Errors : IMessageService
        {
            public readonly List<string> Shown = new List<string>();
            public InteractionResult Ask(string message, QuestionType qType, string title = null, bool isWarning = false) => InteractionResult.NoResponse;
            public void ErrorMessage(string message, string title = null) => Shown.Add(message);
            public void ErrorMessage(string message, Exception ex, string title = null) => Shown.Add(message);
            public void InfoMessage(string message, string title = null) { }
            public void WarnMessage(string message, string title = null) { }
        }

        [Fact] public void SignForUnknownOrUnsignedItemIsIgnored() => UiThread.Run(UnknownSignJob);
        private static void UnknownSignJob()
        {
            var cr = Open(5, 101);
            var errors = new Errors();
            MessageService.RegisterService(errors);
            Choose(cr, "Reviewed");
            var delivered = 0;
            // Counts SIGN deliveries only, so the pump waits until both local events have reached
            // the handlers before the button and the error list are checked.
            Session.EventCallback += (type, stub) => delivered += type == "SIGN" ? 1 : 0;
            Session.EventFireLocal("SIGN", "99^100^1");
            Session.EventFireLocal("SIGN", "1^100^0");
            UiThread.Pump(() => delivered == 2);
            Assert.Equal("[R]", cr.btnPL.Text.Trim());
            Assert.Empty(errors.Shown);
        }
    }
}
