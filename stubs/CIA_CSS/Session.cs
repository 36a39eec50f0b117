/*
 * Stand-in for the host's session (CIA_CSS CSS_Server and CSS_Session): calls go to the in-process
 * server replacement (stubs/BrokerServer); events and async replies reach subscribers later on the
 * thread that created the session; it runs the host's context-change, sign and close protocols.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BrokerServer;
using CSS_Encounter;
using CSS_Patient;
using CSS_User;

namespace CIA_CSS
{
    public class CSS_ServerClass : CSS_Server
    {
        private static CSS_SessionClass _session;

        /// <summary>The one session of the process, created on first use on the calling thread.</summary>
        public ICSS_Session Session => _session ?? (_session = new CSS_SessionClass());
    }

    public class CSS_SessionClass : CSS_Session
    {
        private readonly SynchronizationContext _ui = SynchronizationContext.Current;
        private readonly List<(string Name, ICSS_SessionEvents Sink)> _subs = new List<(string, ICSS_SessionEvents)>();
        private readonly List<object> _objects = new List<object>();
        private readonly Dictionary<string, object> _params = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<int> _pending = new HashSet<int>();
        private readonly Dictionary<Guid, object> _services;
        private int _lastHandle, _lastTrace;

        public Server Server { get; } = new Server();
        public Patient Patient { get; private set; }
        public Visit Visit { get; private set; }
        public User User { get; private set; }
        /// <summary>Set by the host: shows the given component (IVIM.BringToFront).</summary>
        public Action<object> BringToFront { get; set; }
        /// <summary>Raised after a context change was committed.</summary>
        public event Action ContextCommitted;

        public event ICSS_SessionEvents_EventCallbackEventHandler EventCallback;
        public event ICSS_SessionEvents_RPCCallbackEventHandler RPCCallback;
        public event ICSS_SessionEvents_RPCCallbackErrorEventHandler RPCCallbackError;

        /// <summary>Signs in the user named by VIM_USER (a DUZ), else the first user of the seed data.</summary>
        public CSS_SessionClass()
        {
            int.TryParse(Environment.GetEnvironmentVariable("VIM_USER"), out var duz);
            User = Server.User(duz) ?? Server.Users[0];
            Server.EventFired += _deliver;
            SessionID = Server.Login(User.Duz, Environment.MachineName, Process.GetCurrentProcess().ProcessName);
            _services = new Dictionary<Guid, object>
            {
                [typeof(PatientClass).GUID] = new PatientClass(this),
                [typeof(EncounterClass).GUID] = new EncounterClass(this),
                [typeof(UserClass).GUID] = new UserClass(this),
                [typeof(CSS_Site.SiteClass).GUID] = new CSS_Site.SiteClass(this),
                [typeof(CIA_VIM.VIMClass).GUID] = new CIA_VIM.VIMClass(this),
            };
        }

        #region Host protocols

        /// <summary>Changes the patient (and clears the encounter); returns the objection if one was raised, else null.</summary>
        public string ChangePatient(int dfn) =>
            _change(true, Visit != null, () => { Patient = Server.Patients.FirstOrDefault(p => p.Dfn == dfn); Visit = null; });

        /// <summary>Changes the encounter to a visit of the current patient; returns the objection if one was raised, else null.</summary>
        public string ChangeEncounter(int visitIen) =>
            _change(false, true, () => Visit = Patient == null ? null : Server.Visits(Patient.Dfn).FirstOrDefault(v => v.Ien == visitIen));

        /// <summary>Has the signature service sign its pending items.</summary>
        public void Sign() => BEHESigService.ESigService.Sign(EventFireLocal);

        /// <summary>Closes the session: commits a user with Handle 0, then logs out.</summary>
        public void Close()
        {
            User = null;
            foreach (var o in _objects.OfType<ICSS_UserEvents>().ToList()) o.Committed();
            Server.Logout(SessionID);
        }

        private string _change(bool patient, bool encounter, Action apply)
        {
            var pats = _objects.OfType<ICSS_PatientEvents>().Where(o => patient).ToList();
            var encs = _objects.OfType<ICSS_EncounterEvents>().Where(o => encounter).ToList();
            var reason = pats.Select(o => o.Pending(false)).Concat(encs.Select(o => o.Pending(false))).FirstOrDefault(r => !string.IsNullOrEmpty(r));
            if (reason != null)
            {
                pats.ForEach(o => o.Canceled());
                encs.ForEach(o => o.Canceled());
                return reason;
            }
            apply();
            pats.ForEach(o => o.Committed());
            encs.ForEach(o => o.Committed());
            ContextCommitted?.Invoke();
            return null;
        }

        #endregion

        #region Calls and events

        private CallContext _ctx => new CallContext { SessionId = SessionID, UserDuz = User?.Duz ?? 0 };
        private string[] _call(string name, object args) => Server.Call(_ctx, name, args);

        private void _post(Action a)
        {
            if (_ui == null) a(); else _ui.Post(x => a(), null);
        }

        /// <summary>Delphi comma text, as the suite's CommaTextToList reads it.</summary>
        private static string _commaText(string[] lines) =>
            lines.Length == 1 && lines[0] == "" ? "\"\"" :
            string.Join(",", lines.Select(s => s.Any(c => c <= ' ' || c == ',' || c == '"') ? "\"" + s.Replace("\"", "\"\"") + "\"" : s));

        /// <summary>Hands the event later to those subscribed now to its type or to a dotted prefix of it.</summary>
        private void _deliver(string type, string stub)
        {
            var sinks = _subs.Where(s => type == s.Name || type.StartsWith(s.Name + ".")).Select(s => s.Sink).Distinct().ToList();
            _post(() =>
            {
                sinks.ForEach(s => s.EventCallback(type, stub));
                EventCallback?.Invoke(type, stub);
            });
        }

        public string CallRPCList(string RPCName, object Params) => _commaText(_call(RPCName, Params));
        public string CallRPCText(string RPCName, object Params) => string.Join("\r\n", _call(RPCName, Params));
        public string CallRPCStr(string RPCName, object Params) => _call(RPCName, Params).FirstOrDefault() ?? "";
        public int CallRPCInt(string RPCName, object Params) => int.TryParse(CallRPCStr(RPCName, Params), out var i) ? i : 0;
        public bool CallRPCBool(string RPCName, object Params) => CallRPCInt(RPCName, Params) != 0;

        /// <summary>The first line read as a FileMan date/time (YYYMMDD.HHMMSS).</summary>
        public DateTime CallRPCDate(string RPCName, object Params)
        {
            var fm = CallRPCStr(RPCName, Params).Split('.');
            if (!int.TryParse(fm[0], out var d) || d == 0) return default;
            var t = fm.Length > 1 ? fm[1].PadRight(6, '0') : "000000";
            return new DateTime(1700 + d / 10000, d / 100 % 100, d % 100, int.Parse(t.Substring(0, 2)), int.Parse(t.Substring(2, 2)), int.Parse(t.Substring(4, 2)));
        }

        public int CallRPCAsync(string RPCName, object Params, ICSS_SessionEvents CallBack, bool PlainText)
        {
            var handle = ++_lastHandle;
            _pending.Add(handle);
            _post(() =>
            {
                if (!_pending.Remove(handle)) return;
                string[] lines;
                try { lines = _call(RPCName, Params); }
                catch (Exception e)
                {
                    var code = (e as BrokerException)?.Code ?? -1;
                    CallBack?.RPCCallbackError(handle, code, e.Message);
                    RPCCallbackError?.Invoke(handle, code, e.Message);
                    return;
                }
                var data = PlainText ? string.Join("\r\n", lines) : _commaText(lines);
                CallBack?.RPCCallback(handle, data);
                RPCCallback?.Invoke(handle, data);
            });
            return handle;
        }

        public void CallRPCAbort(int Handle) => _pending.Remove(Handle);

        public void EventSubscribe(string EventType, ICSS_SessionEvents CallBack)
        {
            if (_subs.Contains((EventType, CallBack))) return;
            if (!_subs.Any(s => s.Name == EventType)) Server.Subscribe(SessionID, EventType);
            _subs.Add((EventType, CallBack));
        }

        public void EventUnsubscribe(string EventType, ICSS_SessionEvents CallBack)
        {
            if (_subs.Remove((EventType, CallBack)) && !_subs.Any(s => s.Name == EventType)) Server.Unsubscribe(SessionID, EventType);
        }

        public void EventFireLocal(string EventType, string EventStub) => _deliver(EventType, EventStub);
        /// <summary>
        /// Recipients is ignored in this stub and only the type and stub reach the server, while
        /// the host's session passes the recipient list on to the server.
        /// </summary>
        public void EventFireRemote(string EventType, string EventStub, string Recipients) => Server.Fire(EventType, EventStub);
        public bool EventHasSubscribers(string EventType) => _subs.Any(s => EventType == s.Name || EventType.StartsWith(s.Name + "."));

        #endregion

        #region Objects and services

        public void RegisterObject(object ObjRef) { if (!_objects.Contains(ObjRef)) _objects.Add(ObjRef); }
        public void UnregisterObject(object ObjRef) => _objects.Remove(ObjRef);

        public object FindServiceByCLSID(Guid CLSID) => _services.TryGetValue(CLSID, out var s) ? s : null;

        public object FindServiceByProgID(string ProgID)
        {
            var type = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
            {
                ["CSS_Patient.Patient"] = typeof(PatientClass), ["CSS_Encounter.Encounter"] = typeof(EncounterClass),
                ["CSS_User.User"] = typeof(UserClass), ["CSS_Site.Site"] = typeof(CSS_Site.SiteClass),
            };
            return type.TryGetValue(ProgID, out var t) ? FindServiceByCLSID(t.GUID) : null;
        }

        public object FindObjectByCLSID(Guid CLSID, object Last) => null;
        public object FindObjectByProgID(string ProgID, object Last) => null;
        public object FindObjectByIID(Guid IID, object Last) => null;
        public void UnregisterServices() { }

        #endregion

        #region Parameters, tracing and the rest

        public object get_Param(string Name) => _params.TryGetValue(Name, out var v) ? v : null;
        public void set_Param(string Name, object Value) => _params[Name] = Value;

        /// <summary>Trace entries go to the diagnostic trace (under Mono: MONO_TRACE_LISTENER=Console.Out shows them).</summary>
        public int TraceBegin(string TraceClass, string TraceType)
        {
            Trace.WriteLine($"[{++_lastTrace}] {TraceClass} {TraceType}");
            return _lastTrace;
        }

        public void TraceAdd(int Handle, string Value, bool IsHeader = false) => Trace.WriteLine($"[{Handle}] {Value}");
        public void TraceEnd(int Handle) { }

        public DateTime HostDateTime => Server.Now;
        public string SiteName => Server.SiteName;
        public int SessionID { get; }
        /// <summary>
        /// Connect gives true without opening any connection, because the in-process server needs
        /// none; the host's session connects to the host named.
        /// </summary>
        public bool Connect(string HostName) => true;
        public void Disconnect() { }
        /// <summary>
        /// Joining CCOW always fails in this stub, and CCOWState reports it disabled, while the
        /// host's session can join a CCOW context.
        /// </summary>
        public bool CCOWJoin() => false;
        public void CCOWLeave() { }
        /// <summary>Fills the parameters the suite passes: @PATIENT, the current patient's name.</summary>
        public string ReplaceParams(string Source) => Source?.Replace("@PATIENT", Patient?.Name ?? "");
        public void ContextChangeBegin() { }
        public void ContextChangeEnd() { }
        public bool CanDisconnect(bool Survey) => true;
        public string HostName => "localhost";
        public int HostPort => 0;
        public EnumCCOWState CCOWState => EnumCCOWState.ccowDisabled;
        public bool DebugMode { get; set; }
        public string DomainName => "";
        public string HostAddress => "localhost";
        public bool TraceMode { get; set; }
        public string Version => "1.0";

        #endregion
    }
}
