/*
 * Stand-in for the EHR frame program (the host; its process name VIM is what the suite tests for):
 * it signs in through the session stand-in on its main thread, offers patient and encounter
 * pickers, creates the suite's components by ProgId or Guid (reflection over the assemblies in its
 * folder: there is no COM registration here), one per tab, and runs Refresh, Sign and posted events
 * through the session. `VIM.exe ProgId[=EventType|=Title^Header...|=Caption^CaptionStyle]...` opens those; with none, every component.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CIA_CSS;
using vcActiveForms;

namespace VIM
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var session = (CSS_SessionClass)new CSS_ServerClass().Session;
            Application.Run(new MainForm(session, args));
        }
    }

    internal class MainForm : Form, ICSS_SessionEvents
    {
        private class Pick
        {
            public int Id; public string Text;
            public override string ToString() => Text;
        }

        private readonly CSS_SessionClass _session;
        private readonly ComboBox _patients = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
        private readonly ComboBox _visits = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly ToolStripStatusLabel _status = new ToolStripStatusLabel();
        private bool _syncing;

        public MainForm(CSS_SessionClass session, string[] args)
        {
            _session = session;
            Text = $"VIM - {session.User.Name} - {session.SiteName}";
            Size = new Size(1000, 700);
            var menu = new MenuStrip();
            menu.Items.Add("&Refresh", null, (s, e) => _session.EventFireLocal("REFRESH", ""));
            menu.Items.Add("&Sign", null, (s, e) => _session.Sign());
            menu.Items.Add("&Post event...", null, (s, e) => _postEvent());
            menu.Items.Add(new ToolStripMenuItem("&Tools"));
            menu.Items.Add("E&xit", null, (s, e) => Close());
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { new Label { Text = "Patient:", AutoSize = true }, _patients, new Label { Text = "Encounter:", AutoSize = true }, _visits });
            var statusBar = new StatusStrip();
            statusBar.Items.Add(_status);
            Controls.AddRange(new Control[] { _tabs, bar, menu, statusBar });
            // The components' status text (Context.SetStatus, VCInit.StatusText) arrives as the local event STATUS.
            _session.EventSubscribe("STATUS", this);
            MainMenuStrip = menu;

            _patients.Items.AddRange(session.Server.Patients.Select(p => new Pick { Id = p.Dfn, Text = p.Name }).ToArray());
            _patients.SelectedIndexChanged += (s, e) => _change(() => _session.ChangePatient(((Pick)_patients.SelectedItem).Id));
            _visits.SelectedIndexChanged += (s, e) => _change(() => _session.ChangeEncounter(((Pick)_visits.SelectedItem).Id));
            _session.ContextCommitted += _sync;
            _session.BringToFront = o =>
            {
                for (var c = o as Control; c != null; c = c.Parent)
                    if (c is TabPage page) _tabs.SelectedTab = page;
            };
            FormClosed += (s, e) => _session.Close();
            _sync();

            var components = _components().ToList();
            foreach (var arg in args.Length > 0 ? args : components.Select(_progId).ToArray())
                _open(arg, components);
        }

        /// <summary>Public, non-abstract UserControls with a Guid or ProgId in the assemblies beside the exe.</summary>
        private static IEnumerable<Type> _components() =>
            Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll").SelectMany(f =>
            {
                try { return Assembly.LoadFrom(f).GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                catch (Exception) { return new Type[0]; }
            }).Where(t =>
            {
                try { return t.IsPublic && !t.IsAbstract && typeof(UserControl).IsAssignableFrom(t) && (t.IsDefined(typeof(GuidAttribute), false) || t.IsDefined(typeof(ProgIdAttribute), false)); }
                catch (Exception) { return false; }
            }).OrderBy(_progId);

        private static string _progId(Type t) => t.GetCustomAttribute<ProgIdAttribute>(false)?.Value ?? t.FullName;

        /// <summary>Creates the component named ProgId or Guid in a new tab; "=value" sets a user pane's EventType, or another list pane's or a captioned form's template.</summary>
        private void _open(string arg, List<Type> components)
        {
            var name = arg.Split('=')[0];
            var type = components.FirstOrDefault(t => string.Equals(_progId(t), name, StringComparison.OrdinalIgnoreCase) || Guid.TryParse(name, out var g) && t.GUID == g);
            Control c;
            try
            {
                c = (Control)Activator.CreateInstance(type ?? throw new ArgumentException("No component " + name));
                var template = arg.Contains('=') ? arg.Substring(name.Length + 1) : null;
                if (c is IvcUserPane pane) pane.EventType = template ?? "";
                // Another list pane takes its template as Title^Header^Header...
                else if (c is IvcListView view && template != null) view.Setup(template.Split('^')[0], "", template.Split('^').Skip(1).ToArray(), 1);
                // A captioned form takes Caption^CaptionStyle.
                else if (c is IvcCaptionedForm form && template != null)
                {
                    form.Caption = template.Split('^')[0];
                    form.CaptionStyle = (TXCaptionStyle)Enum.Parse(typeof(TXCaptionStyle), template.Split('^').ElementAtOrDefault(1) ?? "Title", true);
                    form.AdjustView();
                }
                // As the real host does when the form is displayed.
                if (c is IvcListView list) list.DataNeedsUpdate = true;
                _session.RegisterObject(c);
                // As the real host sites the control: its Load runs here, and a Load that fails (reported
                // through Application.ThreadException, as window messages are) shows in the tab too.
                Exception loadError = null;
                ThreadExceptionEventHandler onError = (s, e) => loadError = e.Exception;
                Application.ThreadException += onError;
                try { c.CreateControl(); }
                finally { Application.ThreadException -= onError; }
                if (loadError != null) throw loadError;
            }
            catch (Exception e)
            {
                c = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Text = (e is TargetInvocationException ? e.InnerException : e).ToString() };
            }
            c.Dock = DockStyle.Fill;
            var page = new TabPage(name);
            page.Controls.Add(c);
            _tabs.TabPages.Add(page);
        }

        private void _change(Func<string> change)
        {
            if (_syncing) return;
            var reason = change();
            if (reason != null) MessageBox.Show(this, reason, "Context change canceled");
            _sync();
        }

        /// <summary>Shows the session's patient and encounter in the pickers.</summary>
        private void _sync()
        {
            _syncing = true;
            var dfn = _session.Patient?.Dfn ?? 0;
            _patients.SelectedItem = _patients.Items.Cast<Pick>().FirstOrDefault(p => p.Id == dfn);
            _visits.Items.Clear();
            _visits.Items.Add(new Pick { Id = 0, Text = "(none)" });
            if (dfn > 0)
                _visits.Items.AddRange(_session.Server.Visits(dfn).Select(v => new Pick { Id = v.Ien, Text = $"{v.DateTime:g} {v.LocationName}" }).ToArray());
            _visits.SelectedItem = _visits.Items.Cast<Pick>().First(v => v.Id == (_session.Visit?.Ien ?? 0));
            _syncing = false;
        }

        void ICSS_SessionEvents.EventCallback(string EventType, string EventStub) => _status.Text = EventStub;
        void ICSS_SessionEvents.RPCCallback(int Handle, string Data) { }
        void ICSS_SessionEvents.RPCCallbackError(int Handle, int ErrorCode, string ErrorText) { }

        private void _postEvent()
        {
            var type = new TextBox { Dock = DockStyle.Top, Text = "CHARTREVIEW" };
            var stub = new TextBox { Dock = DockStyle.Top };
            var ok = new Button { Text = "Post", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            using (var f = new Form { Text = "Post event: type, then stub", Size = new Size(360, 130), AcceptButton = ok, StartPosition = FormStartPosition.CenterParent })
            {
                f.Controls.AddRange(new Control[] { ok, stub, type });
                if (f.ShowDialog(this) == DialogResult.OK) _session.EventFireRemote(type.Text, stub.Text, "");
            }
        }
    }
}
