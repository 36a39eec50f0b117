/*
 * Routes every member of the CSS session interface through one pattern. On the user-interface
 * thread, the call goes straight to the wrapped COM session inside a performance-tracking scope
 * that records the outside caller and the arguments. From any other thread, the same member is
 * re-entered on the UI thread through UiSyncContext.OnUI. When a call throws
 * InvalidComObjectException, _recoverSession may replace the session through _createSession and
 * the call is retried, with _inCallLoop bounding those retries by how deeply the class has
 * re-entered itself; Dispose releases the COM reference.
 */
#pragma warning disable 108

namespace RENSAVIO.Common.VueCentric
{
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
    using CIA_CSS;
    using RENSAVIO.Common.Extensions;
    using RENSAVIO.Common.Debugging;
    using RENSAVIO.Common.Performance;
    using RENSAVIO.Common.Service.Logging;
    using RENSAVIO.Common.Threading;

    /// <summary>
    /// A thread-bound wrapper around the CSS COM Session.
    /// </summary>
    public class ThreadBoundSession : ICSS_Session, CSS_Session, ICSS_SessionEvents_Event, IDisposable
    {
        /// <summary>
        /// Length of an unbroken run of ThreadBoundSession frames at the top of the stack that
        /// _inCallLoop treats as a retry loop; with 4, a failing call made from outside the class
        /// is recovered at most twice, as traced at _inCallLoop.
        /// </summary>
        private const int MAX_REF_BEFORE_LOOP = 4;

        /// <summary>
        /// The single COM session every member forwards to; it is assigned only by _createSession,
        /// so after a recovery all later calls go to the new object.
        /// </summary>
        private CIA_CSS.ICSS_Session _session;         // The CSS_Session COM object
        /// <summary>
        /// Shared formatter that turns RPC parameters and list results into text for the tracking
        /// comments; it is only used inside tracked scopes.
        /// </summary>
        private Debugging.ObjectDataFormatter _formatter = new ObjectDataFormatter();         // Object to format objects to strings for (debug) output

        /// <summary>
        /// The event accessors cast the current COM session to its event interface and attach or
        /// detach directly, without going through UiSyncContext; a handler stays on whichever
        /// session object _session held when it was added.
        /// </summary>
        public event CIA_CSS.ICSS_SessionEvents_RPCCallbackEventHandler RPCCallback
        {
            add { ((CIA_CSS.ICSS_SessionEvents_Event)_session).RPCCallback += value; }
            remove { ((CIA_CSS.ICSS_SessionEvents_Event)_session).RPCCallback -= value; }
        }
        public event CIA_CSS.ICSS_SessionEvents_RPCCallbackErrorEventHandler RPCCallbackError
        {
            add { ((CIA_CSS.ICSS_SessionEvents_Event)_session).RPCCallbackError += value; }
            remove { ((CIA_CSS.ICSS_SessionEvents_Event)_session).RPCCallbackError -= value; }
        }
        public event CIA_CSS.ICSS_SessionEvents_EventCallbackEventHandler EventCallback
        {
            add { ((CIA_CSS.ICSS_SessionEvents_Event)_session).EventCallback += value; }
            remove { ((CIA_CSS.ICSS_SessionEvents_Event)_session).EventCallback -= value; }
        }

        /// <summary>
        /// Needs the UI synchronisation context. If the context is not yet set up and the
        /// constructor runs on the UI thread, it is initialised here; from any other thread
        /// construction fails with InvalidOperationException, because the OnUI call below would
        /// have no UI thread to run on.
        /// </summary>
        public ThreadBoundSession() {
            if (!UiSyncContext.IsInitialized) {
                if (UiSyncContext.IsUiAccess)
                    UiSyncContext.Initialize();
                else
                    throw new InvalidOperationException("Cannot create a ThreadBoundSession before the RENSAVIO.Common.Threading.UiSyncContext has been initialized.");
            }

            // The server and session are always created on the UI thread, either directly or by
            // handing _createSession to OnUI, so the session lives on the same thread that every
            // later call is routed to.
            if (UiSyncContext.IsUiAccess)
                _createSession();
            else
                UiSyncContext.OnUI( _createSession);

        }

        /// <summary>
        /// Creates a fresh server object, keeps only its Session and releases the server's runtime
        /// callable wrapper; the constructor and _recoverSession both call this, and each call
        /// overwrites _session.
        /// </summary>
        private void _createSession() {
            CIA_CSS.CSS_Server css_server = new CSS_Server();
            _session = css_server.Session;
            // Releasing the server right away leaves _session as the only COM reference this class
            // holds. A server that is not a COM object has no wrapper to release.
            if (System.Runtime.InteropServices.Marshal.IsComObject(css_server))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(css_server);

        }
        #region ICSS_Session

        /// <summary>
        /// Reads a named session parameter. Like every member below, it either runs on the UI
        /// thread now or re-enters itself there through OnUI, so the tracking and recovery code
        /// only ever runs on the UI thread.
        /// </summary>
        public object get_Param(string name)
        {
            if (UiSyncContext.IsUiAccess) {
                // Because of ?., the caller lookup and the interpolated text are evaluated only
                // when Track returns a tracker; otherwise tt is null, which using accepts, and the
                // call runs untracked.
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, name={name}")) {
                    try {
                        return _session.get_Param(name);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.get_Param(name);
                    }
                }
            }
            // Off the UI thread, the result comes from running this same method on the UI thread.
            // For example, a worker calling get_Param makes OnUI invoke get_Param again, where
            // IsUiAccess is now true and the first branch is taken.
            return UiSyncContext.OnUI(() => this.get_Param(name));
        }

        public void set_Param(string name, object value)
        {
            if (UiSyncContext.IsUiAccess) {
                // Only the value's type name, or [NULL], goes into the tracking text; the value's
                // contents are not recorded.
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, name={name}, value={value?.GetType().FullName ?? "[NULL]"}")) {
                    try {
                        _session.set_Param(name, value);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.set_Param(name, value);
                    }
                }
            }
            else {
                // Void members have no result to return, so they simply pass a call to themselves
                // to OnUI.
                UiSyncContext.OnUI( () => this.set_Param(name, value));
            }
        }

        /// <summary>
        /// Connects the session to the given host and returns the COM result; if the session is
        /// recovered, the retry connects the new session.
        /// </summary>
        public bool Connect(string HostName)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, HostName={HostName}")) {
                    try {
                        return _session.Connect(HostName);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.Connect(HostName);
                    }
                }
            }
            return UiSyncContext.OnUI( () => this.Connect(HostName));
        }

        public void Disconnect()
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}")) {
                    try {
                        _session.Disconnect();
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.Disconnect();
                    }
                }
            }
            else {
                UiSyncContext.OnUI( this.Disconnect);
            }
        }

        public bool CCOWJoin()
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}")) {
                    try {
                        if (UiSyncContext.IsUiAccess) {
                            return _session.CCOWJoin();
                        } else {
                            bool ret = false;
                            UiSyncContext.OnUI( (x) => ret = _session.CCOWJoin());
                            return ret;
                        }
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.CCOWJoin();
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.CCOWJoin());
        }

        public void CCOWLeave()
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}")) {
                    try {
                        _session.CCOWLeave();
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.CCOWLeave();
                    }
                }
            }
            else {
                UiSyncContext.OnUI( this.CCOWLeave);
            }
        }

        /// <summary>
        /// Calls a list-returning RPC. The parameters are stringified into the tracking comment
        /// before the call, and afterwards the comma-separated result is split by _getList so the
        /// formatter records it as a list.
        /// </summary>
        public string CallRPCList(string RPCName, object Params)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, RPCName={RPCName}, Params={_formatter.Stringify(Params)}")) {
                    try {
                        string ret = _session.CallRPCList(RPCName, Params);
                        // A second comment on the same tracker records the result only when
                        // tracking is active; a null result is written as [NULL] instead of being
                        // parsed.
                        tt?.Comment("Result:\n" + (ret == null ? "[NULL]" : _formatter.Stringify(_getList(ret))));
                        return ret;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.CallRPCList(RPCName, Params);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.CallRPCList(RPCName, Params));
        }

        public string CallRPCText(string RPCName, object Params)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, RPCName={RPCName}, Params={_formatter.Stringify(Params)}")) {
                    try {
                        string ret = _session.CallRPCText(RPCName, Params);
                        // Text results are appended raw after a line break, with no list parsing.
                        tt?.Comment("Result:\n" + ret);
                        return ret;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.CallRPCText(RPCName, Params);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.CallRPCText(RPCName, Params));
        }

        public string CallRPCStr(string RPCName, object Params)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, RPCName={RPCName}, Params={_formatter.Stringify(Params)}")) {
                    try {
                        string ret = _session.CallRPCStr(RPCName, Params);
                        tt?.Comment("Result:\n" + ret);
                        return ret;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.CallRPCStr(RPCName, Params);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.CallRPCStr(RPCName, Params));
        }

        public int CallRPCInt(string RPCName, object Params)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, RPCName={RPCName}, Params={_formatter.Stringify(Params)}")) {
                    try {
                        int ret = _session.CallRPCInt(RPCName, Params);
                        // Scalar results are written inline with their default string form.
                        tt?.Comment($"Result: {ret}");
                        return ret;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.CallRPCInt(RPCName, Params);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.CallRPCInt(RPCName, Params));
        }

        public bool CallRPCBool(string RPCName, object Params)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, RPCName={RPCName}, Params={_formatter.Stringify(Params)}")) {
                    try {
                        bool ret = _session.CallRPCBool(RPCName, Params);
                        tt?.Comment($"Result: {ret}");
                        return ret;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.CallRPCBool(RPCName, Params);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.CallRPCBool(RPCName, Params));
        }

        public System.DateTime CallRPCDate(string RPCName, object Params)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, RPCName={RPCName}, Params={_formatter.Stringify(Params)}")) {
                    try {
                        DateTime ret = _session.CallRPCDate(RPCName, Params);
                        // The interpolation formats the date with the current culture's default
                        // DateTime format.
                        tt?.Comment($"Result: {ret}");
                        return ret;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.CallRPCDate(RPCName, Params);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.CallRPCDate(RPCName, Params));
        }

        /// <summary>
        /// Starts an asynchronous RPC and returns the COM session's int result, with CallBack
        /// passed through unchanged. The tracking scope closes when this method returns, so only
        /// the start of the call is timed, not its completion.
        /// </summary>
        public int CallRPCAsync(string RPCName, object Params, CIA_CSS.ICSS_SessionEvents CallBack, bool PlainText)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, RPCName={RPCName}, PlainText={PlainText}, Params={_formatter.Stringify(Params)}")) {
                    try {
                        return _session.CallRPCAsync(RPCName, Params, CallBack, PlainText);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.CallRPCAsync(RPCName, Params, CallBack, PlainText);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.CallRPCAsync(RPCName, Params, CallBack, PlainText));
        }

        /// <summary>
        /// The handle is forwarded as given; if a recovery happens, the retry sends the same number
        /// to the new session.
        /// </summary>
        public void CallRPCAbort(int Handle)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, Handle={Handle}")) {
                    try {
                        _session.CallRPCAbort(Handle);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.CallRPCAbort(Handle);
                    }
                }
            }
            else {
                UiSyncContext.OnUI(() => this.CallRPCAbort(Handle));
            }
        }

        /// <summary>
        /// Registration records only the caller in the tracking text, not the object being
        /// registered.
        /// </summary>
        public void RegisterObject(object ObjRef)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}")) {
                    try {
                        _session.RegisterObject(ObjRef);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.RegisterObject(ObjRef);
                    }
                }
            }
            else {
                UiSyncContext.OnUI(() => this.RegisterObject(ObjRef));
            }
        }

        public void UnregisterObject(object ObjRef)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}")) {
                    try {
                        _session.UnregisterObject(ObjRef);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.UnregisterObject(ObjRef);
                    }
                }
            }
            else {
                UiSyncContext.OnUI(() => this.UnregisterObject(ObjRef));
            }
        }

        /// <summary>
        /// The full source text is written to the tracking comment before the substitution is made.
        /// </summary>
        public string ReplaceParams(string Source)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, Source={Source}")) {
                    try {
                        return _session.ReplaceParams(Source);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.ReplaceParams(Source);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.ReplaceParams(Source));
        }

        /// <summary>
        /// Last is passed to the COM session unchanged; the tracking text shows only its type name,
        /// or [NULL] when it is null.
        /// </summary>
        public object FindObjectByCLSID(System.Guid CLSID, object Last)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, CLSID={CLSID}, Last={Last?.GetType().FullName ?? "[NULL]"}")) {
                    try {
                        return _session.FindObjectByCLSID(CLSID, Last);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.FindObjectByCLSID(CLSID, Last);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.FindObjectByCLSID(CLSID, Last));
        }

        public object FindObjectByProgID(string ProgID, object Last)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, ProgID={ProgID}, Last={Last?.GetType().FullName ?? "[NULL]"}")) {
                    try {
                        return _session.FindObjectByProgID(ProgID, Last);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.FindObjectByProgID(ProgID, Last);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.FindObjectByProgID(ProgID, Last));
        }

        public object FindObjectByIID(System.Guid IID, object Last)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, IID={IID}, Last={Last?.GetType().FullName ?? "[NULL]"}")) {
                    try {
                        return _session.FindObjectByIID(IID, Last);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.FindObjectByIID(IID, Last);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.FindObjectByIID(IID, Last));
        }

        public object FindServiceByCLSID(System.Guid CLSID)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, CLSID={CLSID}")) {
                    try {
                        return _session.FindServiceByCLSID(CLSID);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.FindServiceByCLSID(CLSID);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.FindServiceByCLSID(CLSID));
        }

        public object FindServiceByProgID(string ProgID)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, ProgID={ProgID}")) {
                    try {
                        return _session.FindServiceByProgID(ProgID);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.FindServiceByProgID(ProgID);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.FindServiceByProgID(ProgID));
        }

        /// <summary>
        /// The callback object is forwarded as given, and only the event type is recorded.
        /// </summary>
        public void EventSubscribe(string EventType, CIA_CSS.ICSS_SessionEvents CallBack)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, EventType={EventType}")) {
                    try {
                        _session.EventSubscribe(EventType, CallBack);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.EventSubscribe(EventType, CallBack);
                    }
                }
            }
            else {
                UiSyncContext.OnUI( () => this.EventSubscribe(EventType, CallBack));
            }
        }

        public void EventUnsubscribe(string EventType, CIA_CSS.ICSS_SessionEvents CallBack)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, EventType={EventType}")) {
                    try {
                        _session.EventUnsubscribe(EventType, CallBack);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.EventUnsubscribe(EventType, CallBack);
                    }
                }
            }
            else {
                UiSyncContext.OnUI( () => this.EventUnsubscribe(EventType, CallBack));
            }
        }

        public void EventFireLocal(string EventType, string EventStub)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, EventType={EventType}, EventStub={EventStub}")) {
                    try {
                        _session.EventFireLocal(EventType, EventStub);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.EventFireLocal(EventType, EventStub);
                    }
                }
            }
            else {
                UiSyncContext.OnUI( () => this.EventFireLocal(EventType, EventStub));
            }
        }

        /// <summary>
        /// The event stub and the recipients string both appear verbatim in the tracking text.
        /// </summary>
        public void EventFireRemote(string EventType, string EventStub, string Recipients)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, EventType={EventType}, EventStub={EventStub}, Recipients={Recipients}")) {
                    try {
                        _session.EventFireRemote(EventType, EventStub, Recipients);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.EventFireRemote(EventType, EventStub, Recipients);
                    }
                }
            }
            else {
                UiSyncContext.OnUI( () => this.EventFireRemote(EventType, EventStub, Recipients));
            }
        }

        /// <summary>
        /// Begin and End are forwarded independently. If a recovery happens between them, End
        /// reaches a different COM session than Begin did.
        /// </summary>
        public void ContextChangeBegin()
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}")) {
                    try {
                        _session.ContextChangeBegin();
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.ContextChangeBegin();
                    }
                }
            }
            else {
                UiSyncContext.OnUI( this.ContextChangeBegin);
            }
        }

        public void ContextChangeEnd()
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}")) {
                    try {
                        _session.ContextChangeEnd();
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.ContextChangeEnd();
                    }
                }
            }
            else {
                UiSyncContext.OnUI( this.ContextChangeEnd);
            }
        }

        public bool EventHasSubscribers(string EventType)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, EventType={EventType}")) {
                    try {
                        return _session.EventHasSubscribers(EventType);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.EventHasSubscribers(EventType);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.EventHasSubscribers(EventType));
        }

        /// <summary>
        /// The Trace members keep the same thread routing and recovery retry as the members above,
        /// but they are not wrapped in a performance-tracking scope.
        /// </summary>
        public int TraceBegin(string TraceClass, string TraceType)
        {
            if (UiSyncContext.IsUiAccess) {
                try {
                    return _session.TraceBegin(TraceClass, TraceType);
                } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                    return this.TraceBegin(TraceClass, TraceType);
                }
            }
            return UiSyncContext.OnUI(() => this.TraceBegin(TraceClass, TraceType));
        }

        /// <summary>
        /// The handle from TraceBegin is forwarded as given; after a recovery, the retry sends it
        /// to the new session.
        /// </summary>
        public void TraceAdd(int Handle, string Value, bool IsHeader)
        {
            if (UiSyncContext.IsUiAccess) {
                try {
                    _session.TraceAdd(Handle, Value, IsHeader);
                } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                    this.TraceAdd(Handle, Value, IsHeader);
                }
            }
            else {
                UiSyncContext.OnUI( () => this.TraceAdd(Handle, Value, IsHeader));
            }
        }

        public void TraceEnd(int Handle)
        {
            if (UiSyncContext.IsUiAccess) {
                try {
                    _session.TraceEnd(Handle);
                } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                    this.TraceEnd(Handle);
                }
            }
            else {
                UiSyncContext.OnUI( () => this.TraceEnd(Handle));
            }
        }

        public bool CanDisconnect(bool Survey)
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}, Survey={Survey}")) {
                    try {
                        return _session.CanDisconnect(Survey);
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        return this.CanDisconnect(Survey);
                    }
                }
            }
            return UiSyncContext.OnUI(() => this.CanDisconnect(Survey));
        }

        public void UnregisterServices()
        {
            if (UiSyncContext.IsUiAccess) {
                using (var tt = PerformanceTrack.Track("DEFAULT") ?. Comment($"Caller={Caller.FirstFromOtherAssembly()}")) {
                    try {
                        _session.UnregisterServices();
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()) {
                        this.UnregisterServices();
                    }
                }
            }
            else {
                UiSyncContext.OnUI( this.UnregisterServices);
            }
        }

        #endregion

        #region ICSS_SessionPublic

        /// <summary>
        /// Property getters follow the same routing and recovery but are not tracked; the retry
        /// re-reads the property through this, so _inCallLoop bounds it the same way it bounds a
        /// method.
        /// </summary>
        public string HostName
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.HostName;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.HostName;
                    }
                }
                return UiSyncContext.OnUI(() => this.HostName);
            }
        }

        public int HostPort
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.HostPort;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.HostPort;
                    }
                }
                return UiSyncContext.OnUI(() => this.HostPort);
            }
        }

        public CIA_CSS.EnumCCOWState CCOWState
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.CCOWState;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.CCOWState;
                    }
                }
                return UiSyncContext.OnUI(() => this.CCOWState);
            }
        }

        public bool DebugMode
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.DebugMode;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.DebugMode;
                    }
                }
                return UiSyncContext.OnUI(() => this.DebugMode);
            }
            set
            {
                // The value is written only to the session object that is current at the time of
                // the write.
                if (UiSyncContext.IsUiAccess) {
                    try {
                        _session.DebugMode = value;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        this.DebugMode = value;
                    }
                }
                else {
                    // The lambda assigns through this, so the pass on the UI thread takes the
                    // branch above, including its recovery.
                    UiSyncContext.OnUI( ()=> this.DebugMode = value);
                }
            }
        }

        public System.DateTime HostDateTime
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.HostDateTime;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.HostDateTime;
                    }
                }
                return UiSyncContext.OnUI(() => this.HostDateTime);
            }
        }

        public string DomainName
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.DomainName;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.DomainName;
                    }
                }
                return UiSyncContext.OnUI(() => this.DomainName);
            }
        }

        public string HostAddress
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.HostAddress;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.HostAddress;
                    }
                }
                return UiSyncContext.OnUI(() => this.HostAddress);
            }
        }

        public string SiteName
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.SiteName;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.SiteName;
                    }
                }
                return UiSyncContext.OnUI(() => this.SiteName);
            }
        }

        public int SessionID
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.SessionID;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.SessionID;
                    }
                }
                return UiSyncContext.OnUI(() => this.SessionID);
            }
        }

        public bool TraceMode
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.TraceMode;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.TraceMode;
                    }
                }
                return UiSyncContext.OnUI(() => this.TraceMode);
            }
            set
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        _session.TraceMode = value;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        this.TraceMode = value;
                    }
                }
                else {
                    UiSyncContext.OnUI( () => this.TraceMode = value);
                }
            }
        }

        /// <summary>
        /// _recoverSession also reads Version right after creating a new session, but it reads
        /// _session directly rather than going through this property.
        /// </summary>
        public string Version
        {
            get
            {
                if (UiSyncContext.IsUiAccess) {
                    try {
                        return _session.Version;
                    } catch (System.Runtime.InteropServices.InvalidComObjectException) when (_recoverSession()){
                        return this.Version;
                    }
                }
                return UiSyncContext.OnUI(() => this.Version);
            }
        }

        #endregion

        /// <summary>
        /// Releases this wrapper's reference to the COM session and reports how many references the
        /// runtime wrapper still holds. Nothing here is routed through UiSyncContext, so the
        /// release runs on whatever thread calls Dispose.
        /// </summary>
        public void Dispose() {
            Console.WriteLine("VcCommon ThreadBoundSession is releasing the ICSS_Session instance");
            try{
                // ReleaseComObject returns the wrapper's remaining reference count; 0 means the
                // wrapper no longer holds the COM session, as for a session that is not a COM object.
                int count = System.Runtime.InteropServices.Marshal.IsComObject(_session) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(_session) : 0;
                // The caller lookup and the logging are skipped on the finalizer thread. On other
                // threads, the caller's declaring type and method name identify the code that
                // disposed the session.
                if (!FinalizerThreadDetector.IsInFinalizerThread) {
                    var caller = Caller.FirstFromOtherAssembly();
                    var msg = $"ThreadBoundSession released ICSS_Session. Remaining ({count}) - Caller ({caller.Method.DeclaringType.FullName}.{caller.Method.Name})";
                    Console.WriteLine(msg);
                    System.Diagnostics.Debug.WriteLine(msg);
                }

            } catch(Exception x){
                if (!FinalizerThreadDetector.IsInFinalizerThread) {
                    var msg = "Error releasing the ICSS_Session instance's COM RCW - " + x.Unroll();
                    Console.WriteLine(msg);
                    System.Diagnostics.Debug.WriteLine(msg);
                }

            }
        }

        /// <summary>
        /// Decides, from inside an exception filter, whether a failed call may be retried. It
        /// refuses when _inCallLoop reports too many nested frames of this class; otherwise it
        /// creates a new session and returns true. Any exception, including one from reading
        /// Version after the new session is stored, yields false, so the filter lets the original
        /// exception through.
        /// </summary>
        private bool _recoverSession()
        {
            try {
                if (_inCallLoop()) return false;

                System.Diagnostics.Debug.WriteLine("ThreadBoundSession recovering ICSS_Session due to separated RCW");
                _createSession();
                Console.WriteLine("Recovered ICSS_Session object, version " + _session.Version);
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Splits comma text into strings with Utility.CommaTextToList and copies them into a typed
        /// list; it is used only to format CallRPCList results for tracking.
        /// </summary>
        private static IList<string> _getList(string data)
        {
            ArrayList list = new ArrayList();
            Utility.CommaTextToList(data, list);
            return ((string[])list.ToArray(typeof(string))).ToList();
        }

        /// <summary>
        /// Counts how many frames in a row, starting just above this method, belong to
        /// ThreadBoundSession, and reports a loop once the count reaches MAX_REF_BEFORE_LOOP. Take
        /// get_Param called from outside the class: the first failure sees _recoverSession and
        /// get_Param (2), and the retry's failure adds the outer get_Param (3), so both are
        /// recovered; a third consecutive failure reaches 4 and is refused.
        /// </summary>
        private static Boolean _inCallLoop() {
            int frameSkip = 1;
            int matches = 0;
            // The loop stops at the first frame from any other type, so only an unbroken run of
            // this class's frames counts.
            for (var stackFrame = new System.Diagnostics.StackFrame(frameSkip); stackFrame != null && stackFrame.GetMethod().DeclaringType == typeof(ThreadBoundSession); frameSkip++,  stackFrame = new System.Diagnostics.StackFrame(frameSkip)) {
                if ((++matches) >= MAX_REF_BEFORE_LOOP)
                    return true;
            }

            return false;
        }
    }
}
