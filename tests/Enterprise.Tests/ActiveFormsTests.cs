/*
 * 005's ActiveForms components as the host runs them: created on thread 1 of a fresh process, put
 * on a shown form, with the session stand-in and the server replacement behind the session.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CIA_CSS;
using RENSAVIO.ActiveForms;
using vcActiveForms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Runs ActiveForms controls on a shown form on the UI thread and checks what they display. The
    /// session-backed tests first create a server session under a WinForms synchronization context
    /// and then drive the pane by setting DataNeedsUpdate. They wait with UiThread.Pump until a row
    /// appears or disappears, because the rows arrive asynchronously. The remaining tests check
    /// layout, reparenting, menus, images and clicks by reading child controls directly, and they
    /// call protected handlers or WndProc through reflection.
    /// </summary>
    public class ActiveFormsTests
    {
        /// <summary>
        /// The synchronization context is installed on the calling thread before CSS_ServerClass is
        /// constructed. The server's Session is then cast to the concrete session class, so the
        /// tests can call Server, EventSubscribe and ChangePatient on it.
        /// </summary>
        private static CSS_SessionClass Session()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            return (CSS_SessionClass)new CSS_ServerClass().Session;
        }

        private static T Show<T>(T c) where T : Control
        {
            // A 700x500 form that is shown gives the control a real handle and size. Dock Fill
            // makes the control take the whole client area.
            var f = new Form { Size = new Size(700, 500) };
            c.Dock = DockStyle.Fill;
            f.Controls.Add(c);
            f.Show();
            return c;
        }

        /// <summary>
        /// Column 1 holds the station name. A null result means no such row, and the Pump
        /// conditions rely on that.
        /// </summary>
        private static ListViewItem Row(TvcListView pane, string station) =>
            pane.lvItems.Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems[1].Text == station);

        private static TvcUserPane UserPane(string eventType)
        {
            var pane = Show(new TvcUserPane());
            ((IvcUserPane)pane).EventType = eventType;
            // EventType is set through the IvcUserPane interface before the refresh is requested,
            // so the first load already uses it. An empty type lists sessions, and a type name
            // such as CHARTREVIEW lists that event's subscribers.
            pane.DataNeedsUpdate = true;
            return pane;
        }

        [Fact] public void UserPaneListsSessions() => UiThread.Run(UserPaneListsSessionsJob);
        private static void UserPaneListsSessionsJob()
        {
            Session();
            var pane = UserPane("");
            UiThread.Pump(() => Row(pane, "NURSESTATION2") != null);
            var row = Row(pane, "NURSESTATION2");
            Assert.Equal("NURSE,DEMO", row.Text);
            // Column 4 must parse as a time between 97 and 94 minutes before now, which leaves a
            // three-minute tolerance for run time.
            Assert.InRange(DateTime.Parse(row.SubItems[4].Text), DateTime.Now.AddMinutes(-97), DateTime.Now.AddMinutes(-94));
            Assert.False(pane.pnlStatus.Visible);
        }

        [Fact] public void UserPaneListsSubscribersAndFollowsSubscriptions() => UiThread.Run(UserPaneListsSubscribersJob);
        private static void UserPaneListsSubscribersJob()
        {
            var session = Session();
            var pane = UserPane("CHARTREVIEW");
            UiThread.Pump(() => pane.lvItems.Items.Count > 0);
            Assert.Equal(new[] { "NURSESTATION2" }, pane.lvItems.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

            // Subscribing a new listener adds a row for this machine's name to the CHARTREVIEW
            // pane, and unsubscribing removes it again. Both changes are awaited with Pump, not
            // asserted at once.
            var listener = new TvcListView();
            session.EventSubscribe("CHARTREVIEW", listener);
            UiThread.Pump(() => Row(pane, Environment.MachineName) != null);
            session.EventUnsubscribe("CHARTREVIEW", listener);
            UiThread.Pump(() => Row(pane, Environment.MachineName) == null);
        }

        [Fact] public void UserPaneAddsAndRemovesRowsOnLoginAndLogout() => UiThread.Run(UserPaneLoginLogoutJob);
        private static void UserPaneLoginLogoutJob()
        {
            var session = Session();
            var pane = UserPane("");
            UiThread.Pump(() => Row(pane, "FRONTDESK1") != null);
            // Logins by users 79 and 77 at stations WS1 and WS2 each return a handle. Rows in
            // ItemList begin with that handle followed by "^", which the asserts after the logout
            // match on.
            var first = session.Server.Login(79, "WS1", "VIM.exe");
            var second = session.Server.Login(77, "WS2", "VIM.exe");
            UiThread.Pump(() => Row(pane, "WS2") != null);
            Assert.Equal("CLERK,DEMO", Row(pane, "WS1").Text);

            session.Server.Logout(first);
            UiThread.Pump(() => Row(pane, "WS1") == null);
            Assert.DoesNotContain(pane.ItemList.Cast<string>(), r => r.StartsWith(first + "^"));
            Assert.Contains(pane.ItemList.Cast<string>(), r => r.StartsWith(second + "^"));
            // A logout removes only its own row; the pre-existing FRONTDESK1 session and the
            // second login stay.
            Assert.NotNull(Row(pane, "FRONTDESK1"));
        }

        [Fact] public void CaptionedFormAppliesEachCaptionStyle() => UiThread.Run(CaptionStylesJob);
        private static void CaptionStylesJob()
        {
            var form = Show(new TvcCaptionedForm());
            var content = new TextBox();
            form.gboxCaptionFrame.Controls.Add(content);
            // Each TXCaptionStyle is applied in turn. None and Frame hide the caption bar, and
            // only Frame shows the group box, reparenting both the content and the bar into it.
            // DoEvents lets the layout settle, and DrawToBitmap makes the bar paint in each style.
            foreach (TXCaptionStyle style in Enum.GetValues(typeof(TXCaptionStyle)))
            {
                form.CaptionStyle = style;
                form.AdjustView();
                Application.DoEvents();
                Assert.Equal(style != TXCaptionStyle.None && style != TXCaptionStyle.Frame, form.pnlCaptionBar.Visible);
                Assert.Equal(style == TXCaptionStyle.Frame, form.gboxCaptionFrame.Visible);
                Assert.Same(style == TXCaptionStyle.Frame ? (Control)form.gboxCaptionFrame : form, content.Parent);
                Assert.Same(style == TXCaptionStyle.Frame ? (Control)form.gboxCaptionFrame : form, form.pnlCaptionBar.Parent);
                form.pnlCaptionBar.DrawToBitmap(new Bitmap(form.pnlCaptionBar.Width, form.pnlCaptionBar.Height), form.pnlCaptionBar.ClientRectangle);
            }
        }

        [Fact] public void ListViewShowsStatusAndRefreshes() => UiThread.Run(ListViewStatusJob);
        private static void ListViewStatusJob()
        {
            var list = Show(new TvcListView());
            list.Setup("Items", "", new[] { "Name", "Value" }, 1);
            list.CaptionStyle = TXCaptionStyle.Title;
            list.AdjustView();
            Assert.False(list.gboxCaptionFrame.Visible);
            // With DeferUpdate off, setting DataNeedsUpdate refreshes right away, so the error
            // status can be asserted without pumping. No session is created in this job.
            list.DeferUpdate = false;
            list.DataNeedsUpdate = true;
            Assert.Equal("Error Retrieving Items...", list.pnlStatus.Text);
            Assert.Contains("getRpcName", list.pnlStatus.AccessibleDescription);
            Assert.True(list.pnlStatus.Visible);
            // The status panel's top, mapped into the list's coordinates, must not lie above the
            // caption bar's bottom edge.
            Assert.True(list.PointToClient(list.pnlStatus.PointToScreen(Point.Empty)).Y >= list.pnlCaptionBar.Bottom);
            // The host sets the row colour as an OLE colour; a failure would show a message box, closed here.
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                // The tick fires inside the modal loop of any message box the setter shows. The
                // box is found by its form type name and closed, so the assignment returns.
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"))?.Close();
                timer.Start();
                list.AlternateColor = ColorTranslator.ToOle(Color.LightYellow);
            }
            Assert.Equal(ColorTranslator.ToOle(Color.LightYellow), list.AlternateColor);
        }

        [Fact] public void CoverBuildsOneListAndFollowsThePatient() => UiThread.Run(CoverJob);
        private static void CoverJob()
        {
            var session = Session();
            var cover = Show(new TvcCover());
            cover.Setup("Problems", "", new[] { "Problem" }, 1);
            // Exactly one SplitContainer must exist, counting both the direct children and the
            // children of the caption frame, and it must be the Splitter property.
            Assert.Same(cover.Splitter, Assert.Single(cover.Controls.Cast<Control>().Concat(cover.gboxCaptionFrame.Controls.Cast<Control>()).OfType<SplitContainer>()));
            cover.DeferUpdate = false;
            cover.DataNeedsUpdate = true;
            Assert.False(cover.pnlStatus.Visible);
            // The first refresh shows no error, but after switching to the first patient the next
            // refresh shows the error status.
            session.ChangePatient(session.Server.Patients[0].Dfn);
            cover.DataNeedsUpdate = true;
            Assert.Equal("Error Retrieving Problems...", cover.pnlStatus.Text);
        }

        [Fact] public void ContainedFormEmbedsAFormWithItsMenu() => UiThread.Run(ContainedFormJob);
        private static void ContainedFormJob()
        {
            var host = Show(new TvcContainedForm());
            // The embedded form's MainMenu becomes a ToolBar with one button per top-level item. A
            // submenu becomes that button's DropDownMenu. Embedding a second form must throw.
            var form = new ContainedFormClass { Menu = new MainMenu(new[] { new MenuItem("File", new[] { new MenuItem("Open") }), new MenuItem("Edit") }) };
            Assert.Same(form, host.CreateContainedForm(form));
            Assert.Same(host, form.Parent);
            Assert.True(form.Visible);
            var bar = host.Controls.OfType<ToolBar>().Single();
            Assert.Equal(new[] { "File", "Edit" }, bar.Buttons.Cast<ToolBarButton>().Select(b => b.Text));
            Assert.Equal("Open", bar.Buttons[0].DropDownMenu.MenuItems[0].Text);
            Assert.ThrowsAny<Exception>(() => host.CreateContainedForm(new ContainedFormClass()));
        }

        [Fact] public void ButtonShowsImageFileAndClearsABadOne() => UiThread.Run(ButtonJob);
        private static void ButtonJob()
        {
            var button = Show(new TvcButton());
            var file = Path.GetTempFileName();
            new Bitmap(16, 16).Save(file, System.Drawing.Imaging.ImageFormat.Png);
            button.ImageFile = file;
            Assert.NotNull(button.Button.Image);
            // A missing file clears the image and also resets ImageFile to an empty string.
            button.ImageFile = file + ".missing";
            Assert.Null(button.Button.Image);
            Assert.Equal("", button.ImageFile);
        }

        [Fact] public void ButtonFormClicksOnlyWhenReleasedInside() => UiThread.Run(ButtonFormJob);
        private static void ButtonFormJob()
        {
            var button = Show(new TvcButtonForm { Caption = "Press" });
            var clicks = 0;
            button.Click += (s, e) => clicks++;
            // A press and release both at (5,5) count as a click. A release at (-50,-50) lies
            // outside the panel, so the second press adds none.
            Mouse(button.pnlButton, "OnMouseDown", 5);
            Mouse(button.pnlButton, "OnMouseUp", 5);
            Mouse(button.pnlButton, "OnMouseDown", 5);
            Mouse(button.pnlButton, "OnMouseUp", -50);
            Assert.Equal(1, clicks);
            // A press and release as the window system delivers them clicks once more.
            foreach (var message in new[] { 0x201, 0x202 })
                typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(button.pnlButton,
                    new object[] { Message.Create(button.pnlButton.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)(5 << 16 | 5)) });
            // 0x201 and 0x202 are WM_LBUTTONDOWN and WM_LBUTTONUP. wParam 1 is MK_LBUTTON on the
            // press, and lParam 5 << 16 | 5 packs y=5 in the high word and x=5 in the low word, so
            // the release lands inside the panel.
            Assert.Equal(2, clicks);
        }

        /// <summary>
        /// The handler is a protected Control method, so it is found by name through reflection and
        /// called with a left-button event at (at, at).
        /// </summary>
        private static void Mouse(Control c, string handler, int at) =>
            typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at, at, 0) });

        [Fact] public void FenbebexBaseShowsItsIcon() => UiThread.Run(FenbebexJob);
        private static void FenbebexJob() => Assert.NotNull(Show(new TFenbebexBase()).imgFenbebex.Image);
    }
}
