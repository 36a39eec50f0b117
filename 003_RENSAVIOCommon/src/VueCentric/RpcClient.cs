/*
 * Exposes server-side procedure calls in three forms: blocking calls on the caller's thread,
 * asynchronous calls whose completion arrives through an RpcAsyncHandler kept in a dictionary
 * keyed by handle, and queued calls run one at a time by a dedicated background thread. The static
 * RpcClient forwards everything to a replaceable IRpcClient and creates an RpcClientDefault on
 * first use. Each foreground call raises a shared flag for its duration, and the background loop
 * waits while that flag is set before dequeuing. After a shutdown notice no new calls are queued,
 * and the loop empties the queue, aborts pending async calls and exits.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;
using RENSAVIO.Common.Debugging;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Performance;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.VueCentric.Events;

namespace RENSAVIO.Common.VueCentric {
    /// <inheritdoc cref="IRpcClient" />
    /// <summary>
    /// Provides a simple API for calling the older RPCs.
    /// </summary>
    public static class RpcClient {
        /// <summary>
        /// Null until Instance is first read or SetInstance is called.
        /// </summary>
        private static IRpcClient _instance;

        public static int BackgroundLoopInterval {
            get => Instance.BackgroundLoopInterval;
            set => Instance.BackgroundLoopInterval = value;
        }
        
        /// <summary>
        /// The lazily created default has no session of its own, so its calls use Context.Session.
        /// </summary>
        public static IRpcClient Instance => _instance ?? (_instance = SetInstance(new RpcClientDefault()));
        
        public static void AbortAsyncRpc(int handle) {
            using (PerformanceTrack.Track("DEFAULT")
                                   ?.Comment($"Aborting Async RPC with handle '{handle}'")) {
                Instance.AbortAsyncRpc(handle);
            }
        }
        public static void BackgroundCallBool(string rpc, Action<bool> callback, params object[] args) {
            Instance.BackgroundCallBool(rpc, callback, args);
        }
        public static void BackgroundCallInt(string rpc, Action<int> callback, params object[] args) {
            Instance.BackgroundCallInt(rpc, callback, args);
        }

        public static void BackgroundCallList(string rpc, Action<string[]> callback, params object[] args) {
            Instance.BackgroundCallList(rpc, callback, args);
        }

        public static void BackgroundCallString(string rpc, Action<string> callback, params object[] args) {
            Instance.BackgroundCallString(rpc, callback, args);
        }

        public static bool CallBool(string rpc, params object[] args) {
            // Arguments are quoted in the timing comment, with nulls shown as a marker. For
            // example, args ("A", null, 5) become ['A', '[null]', '5'].
            using (PerformanceTrack.Track("DEFAULT")
                                   ?.Comment($"RPC: {rpc}, Type: {RpcType.RPC_BOOL}, Args: ['{string.Join("', '", args.Select(x => x?.ToString() ?? "[null]").ToArray())}']")) {
                return Instance.CallBool(rpc, args);
            }
        }

        public static int CallInt(string rpc, params object[] args) {
            using (PerformanceTrack.Track("DEFAULT")
                                   ?.Comment($"RPC: {rpc}, Type: {RpcType.RPC_INT}, Args: ['{string.Join("', '", args.Select(x => x?.ToString() ?? "[null]").ToArray())}']")) {
                return Instance.CallInt(rpc, args);
            }
        }

        public static List<string> CallList(string rpc, params object[] args) {
            using (PerformanceTrack.Track("DEFAULT")
                                   ?.Comment($"RPC: {rpc}, Type: {RpcType.RPC_LIST}, Args: ['{string.Join("', '", args.Select(x => x?.ToString() ?? "[null]").ToArray())}']")) {
                return Instance.CallList(rpc, args);
            }
        }

        public static void CallList(string rpc, ArrayList returnList, params object[] args) {
            using (PerformanceTrack.Track("DEFAULT")
                                   ?.Comment($"RPC: {rpc}, Type: {RpcType.RPC_LIST}, Args: ['{string.Join("', '", args.Select(x => x?.ToString() ?? "[null]").ToArray())}']")) {
                Instance.CallList(rpc, returnList, args);
            }
        }

        /// <summary>
        /// The async wrappers add no timing here, because each RpcAsyncHandler starts its own
        /// tracking token.
        /// </summary>
        public static int CallListAsync(string rpc, object[] args, Action<int, IList<string>> callback, Action<int, int, string> errorHandler = null) {
            return Instance.CallListAsync(rpc, args, callback, errorHandler);
        }

        public static int CallListAsync(string rpc, object[] args, Action<IList<string>> callback, Action<int, int, string> errorHandler = null) {
            return Instance.CallListAsync(rpc, args, callback, errorHandler);
        }

        public static string CallString(string rpc, params object[] args) {
            using (PerformanceTrack.Track("DEFAULT")
                                   ?.Comment($"RPC: {rpc}, Type: {RpcType.RPC_STRING}, Args: ['{string.Join("', '", args.Select(x => x?.ToString() ?? "[null]").ToArray())}']")) {
                return Instance.CallString(rpc, args);
            }
        }

        public static int CallStringAsync(string rpc, object[] args, Action<int, string> callback, Action<int, int, string> errorHandler = null) {
            return Instance.CallStringAsync(rpc, args, callback, errorHandler);
        }

        public static int CallStringAsync(string rpc, object[] args, Action<string> callback, Action<int, int, string> errorHandler = null) {
            return Instance.CallStringAsync(rpc, args, callback, errorHandler);
        }

        public static string CallText(string rpc, params object[] args) {
            // CallText is labelled RPC_STRING in the timing comment, even though it calls the text
            // variant.
            using (PerformanceTrack.Track("DEFAULT")
                                   ?.Comment($"RPC: {rpc}, Type: {RpcType.RPC_STRING}, Args: ['{string.Join("', '", args.Select(x => x?.ToString() ?? "[null]").ToArray())}']")) {
                return Instance.CallText(rpc, args);
            }
        }

        public static void CancelQueuedRpcs() {
            Instance.CancelQueuedRpcs();
        }

        /// <summary>
        /// A previous disposable instance is disposed first. For RpcClientDefault this marks
        /// shutdown and aborts its background thread, so calls it had queued never run.
        /// </summary>
        public static IRpcClient SetInstance(IRpcClient instance) {
            if (_instance is IDisposable d) d.TryDispose(true);
            _instance = instance;
            return _instance;
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// Provides a simple API for calling the older RPCs.
    /// </summary>
    public class RpcClientDefault : IRpcClient, IDisposable {
        /// <summary>
        /// The background loop's sleep interval in milliseconds, bounded by the minimum and maximum
        /// below.
        /// </summary>
        private const int SLEEP_MS_DEFAULT = 25;
        private const int SLEEP_MS_MIN = 1;
        private const int SLEEP_MS_MAX = 200;
        /// <summary>
        /// Pending async handlers keyed by handle. Entries are added after the call starts and
        /// removed on completion, error or abort. The background loop also reads this dictionary
        /// for reports and at shutdown.
        /// </summary>
        private readonly Dictionary<int, RpcAsyncHandler> _handlers = new Dictionary<int, RpcAsyncHandler>();
        /// <summary>
        /// A concurrent queue, because callers enqueue from any thread while the background thread
        /// dequeues.
        /// </summary>
        private readonly ConcurrentQueue<BackgroundRpc> _queuedRpcs = new ConcurrentQueue<BackgroundRpc>();
        private Thread _backgroundRpcThread;
        /// <summary>
        /// Set for the duration of every foreground call so that the background loop holds off
        /// starting a queued call.
        /// </summary>
        private bool _foregroundOperationRequested;
        private int _sleepMs = SLEEP_MS_DEFAULT;
        private CIA_CSS.ICSS_Session _session;
        private bool _shutdownInProcess;
        /// <summary>
        /// The report interval in seconds; 0 means no async report is ever written.
        /// </summary>
        private int _asyncReportInterval = 0;
        /// <summary>
        /// Starts at DateTime.MinValue, so with a nonzero interval the first loop pass writes a
        /// report straight away.
        /// </summary>
        private DateTime _lastAsyncCheck;

        /// <summary>
        /// One queued call: its name, arguments, expected result type and a callback taking the
        /// untyped result.
        /// </summary>
        private class BackgroundRpc {
            public object[] Args { get; set; }
            public Action<object> Callback { get; set; }
            public string RPC { get; set; }
            public RpcType TypeOfRpc { get; set; }

            /// <summary>
            /// Runs on the background thread. List results are split into a string array here,
            /// which is why the BackgroundCallList callback casts to string[].
            /// </summary>
            public object ExecuteRpc(CIA_CSS.ICSS_Session session) {
                using (PerformanceTrack.Track("DEFAULT")
                                        ?.Comment($"Background RPC: {RPC}, Type: {TypeOfRpc}, Args: ['{string.Join("', '", Args.Select(x => x?.ToString() ?? "[null]").ToArray())}']")) {
                    object data = null;
                    switch (TypeOfRpc) {
                        case RpcType.RPC_BOOL:
                            data = session.CallRPCBool(RPC, Args);
                            break;
                        case RpcType.RPC_INT:
                            data = session.CallRPCInt(RPC, Args);
                            break;
                        case RpcType.RPC_LIST:
                            data = _getList(session.CallRPCList(RPC, Args));
                            break;
                        case RpcType.RPC_STRING:
                            data = session.CallRPCStr(RPC, Args);
                            break;
                        default:
                            // This exception is caught by the loop, which then still calls the
                            // callback with null.
                            throw new NotImplementedException(
                                    $"RPC type not implemented for background RPC execution: {TypeOfRpc}");
                    }

                    return data;
                }
            }
        }

        public RpcClientDefault() {
            // Unsubscribed again in Dispose.
            EventManager.EhrShutdownInProcess += _eventManager_EhrShutdownInProcess;
            // The report interval is read from the command line only in debug sessions; otherwise
            // it stays 0.
            if (DebugUtil.IsDebugSession) _asyncReportInterval =
                    Constants.CommandLineArguments.ARGV_ASYNC_RPC_REPORT_INTERVAL.AsInt;
        }

        public RpcClientDefault(CIA_CSS.ICSS_Session session) : this() {
            _session = session;
        }

        public int BackgroundLoopInterval
        {
            get => _sleepMs;
            set
            {
                // Clamped to 1..200, so 0 becomes 1, 500 becomes 200 and 50 stays 50.
                _sleepMs = Math.Min(Math.Max(value, SLEEP_MS_MIN), SLEEP_MS_MAX);
            } 
        }

        /// <summary>
        /// Resolved on every use, so an instance without its own session follows whatever
        /// Context.Session currently is.
        /// </summary>
        private CIA_CSS.ICSS_Session Session => _session ?? Context.Session;
        
        public void AbortAsyncRpc(int handle) {
            _foregroundOperationRequested = true;

            try {
                // The handler is disposed before it is removed, so a completion that arrives late
                // reaches its no-op delegates instead of the caller's callback.
                lock (_handlers) {
                    if (_handlers.TryGetValue(handle, out var h)) {
                        h.Dispose();
                        _handlers.Remove(handle);
                    }
                }

                // The abort is sent to the session even when the handle is not in the dictionary.
                Session.CallRPCAbort(handle);
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Queues a boolean RPC in the background. If the RPC returns a value, that value will be sent to the callback
        /// action or function.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC</param>
        /// <param name="callback">The action or function to call once data was retrieved.</param>
        /// <param name="args"></param>
        public void BackgroundCallBool(string rpc, Action<bool> callback, params object[] args) {
            // During shutdown the request is dropped silently and the callback is never called.
            if (_shutdownInProcess) return;
            // The thread starts on the first queued call and is recreated if it has exited.
            _ensureBackgroundLoopSetup();
            var p = new BackgroundRpc {
                RPC = rpc,
                Args = args,
                Callback = x => { callback?.Invoke(Convert.ToBoolean(x)); },
                TypeOfRpc = RpcType.RPC_BOOL
            };
            // The call runs later, after at least one loop sleep and after any foreground call in
            // progress finishes.
            _queuedRpcs.Enqueue(p);
        }

        /// <inheritdoc />
        /// <summary>
        /// Queues an integer RPC in the background. If the RPC returns a value, that value will be sent to the callback
        /// action or function.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC</param>
        /// <param name="callback">The action or function to call once data was retrieved.</param>
        /// <param name="args"></param>
        public void BackgroundCallInt(string rpc, Action<int> callback, params object[] args) {
            if (_shutdownInProcess) return;
            _ensureBackgroundLoopSetup();
            var p = new BackgroundRpc {
                RPC = rpc,
                Args = args,
                Callback = x => { callback?.Invoke(Convert.ToInt32(x)); },
                TypeOfRpc = RpcType.RPC_INT
            };
            _queuedRpcs.Enqueue(p);
        }

        /// <inheritdoc />
        /// <summary>
        /// Queues a list RPC in the background. If the RPC returns a value, that value will be sent to the callback
        /// action or function.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC</param>
        /// <param name="callback">The action or function to call once data was retrieved.</param>
        /// <param name="args"></param>
        public void BackgroundCallList(string rpc, Action<string[]> callback, params object[] args) {
            if (_shutdownInProcess) return;
            _ensureBackgroundLoopSetup();
            var p = new BackgroundRpc {
                RPC = rpc,
                Args = args,
                Callback = x => { callback?.Invoke((string[]) x); },
                TypeOfRpc = RpcType.RPC_LIST
            };
            _queuedRpcs.Enqueue(p);
        }

        /// <inheritdoc />
        /// <summary>
        /// Queues a string RPC in the background. If the RPC returns a value, that value will be sent to the callback
        /// action or function.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC</param>
        /// <param name="callback">The action or function to call once data was retrieved.</param>
        /// <param name="args"></param>
        public void BackgroundCallString(string rpc, Action<string> callback, params object[] args) {
            if (_shutdownInProcess) return;
            _ensureBackgroundLoopSetup();
            var p = new BackgroundRpc {
                RPC = rpc,
                Args = args,
                Callback = x => { callback?.Invoke((string) x); },
                TypeOfRpc = RpcType.RPC_STRING
            };
            _queuedRpcs.Enqueue(p);
        }

        /// <inheritdoc />
        /// <summary>
        /// Calls an RPC that returns a boolean value.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC.</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool CallBool(string rpc, params object[] args) {
            // The flag is cleared in finally, so an exception from the session call cannot leave
            // the background loop waiting forever.
            _foregroundOperationRequested = true;

            try {
                return Session.CallRPCBool(rpc, args);
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Calls an RPC that returns an integer value.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC.</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public int CallInt(string rpc, params object[] args) {
            _foregroundOperationRequested = true;

            try {
                return Session.CallRPCInt(rpc, args);
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Calls an RPC that returns a list of values. There must be more than one value
        /// returned in the list for the RPC to be successful.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC.</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public List<string> CallList(string rpc, params object[] args) {
            _foregroundOperationRequested = true;

            try {
                var data = Session.CallRPCList(rpc, args);
                // The comma-text result is parsed into a string array and then copied into a new
                // List.
                return _getList(data).ToList();
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Calls an RPC that returns a list of values. There must be more than one value
        /// returned in the list for the RPC to be successful. The values in the list
        /// are added to the passed-in ArrayList, and are not returned.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC.</param>
        /// <param name="returnList"></param>
        /// <param name="args"></param>
        public void CallList(string rpc, ArrayList returnList, params object[] args) {
            _foregroundOperationRequested = true;

            try {
                var data = Session.CallRPCList(rpc, args);
                // Parsed items go into the caller's ArrayList instead of a returned list.
                Utility.CommaTextToList(data, returnList);
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        public int CallListAsync(string rpc, object[] args, Action<int, IList<string>> callback,
                                 Action<int, int, string> errorHandler = null) {
            _foregroundOperationRequested = true;

            try {
                // The handler exists before the call starts, but its Handle is assigned only from
                // CallRPCAsync's return value. The delegates read handler.Handle when they run, so
                // they remove the right entry.
                var handler = new RpcAsyncHandler(rpc);
                handler.Callback = d => {
                    lock (_handlers) _handlers.Remove(handler.Handle);
                    var data = _getList(d);
                    // The list arrives as comma text and is parsed here before the caller's
                    // callback sees it; this callback must not be null.
                    callback(handler.Handle, data);
                };
                handler.ErrorHandler = (handle, code, message) => {
                    lock (_handlers) _handlers.Remove(handler.Handle);
                    errorHandler?.Invoke(handle, code, message);
                };
                // The handler is registered only after CallRPCAsync returns. If the session
                // throws, nothing is added, and the exception reaches the caller after the flag is
                // cleared.
                handler.Handle = Session.CallRPCAsync(rpc, args, handler, false);

                // Dictionary.Add throws if the session returns a handle that is already pending.
                lock (_handlers) _handlers.Add(handler.Handle, handler);
                return handler.Handle;
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        public int CallListAsync(string rpc, object[] args, Action<IList<string>> callback,
                                 Action<int, int, string> errorHandler = null) {
            _foregroundOperationRequested = true;

            try {
                var handler = new RpcAsyncHandler(rpc);
                handler.Callback = d => {
                    lock (_handlers) _handlers.Remove(handler.Handle);
                    var data = _getList(d);
                    callback(data);
                };
                handler.ErrorHandler = (handle, code, message) => {
                    lock (_handlers) _handlers.Remove(handler.Handle);
                    errorHandler?.Invoke(handle, code, message);
                };
                handler.Handle = Session.CallRPCAsync(rpc, args, handler, false);

                lock (_handlers) _handlers.Add(handler.Handle, handler);
                return handler.Handle;
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Calls an RPC that returns a string value.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC.</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public string CallString(string rpc, params object[] args) {
            _foregroundOperationRequested = true;

            try {
                var data = Session.CallRPCStr(rpc, args);
                // A null result is returned as an empty string, so callers never receive null from
                // CallString.
                return data ?? string.Empty;
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        public int CallStringAsync(string rpc, object[] args, Action<int, string> callback,
                                   Action<int, int, string> errorHandler = null) {
            _foregroundOperationRequested = true;

            try {
                var handler = new RpcAsyncHandler(rpc);
                handler.Callback = d => {
                    lock (_handlers) _handlers.Remove(handler.Handle);
                    // Unlike the list variants, the string result is passed through unparsed.
                    callback(handler.Handle, d);
                };
                handler.ErrorHandler = (handle, code, message) => {
                    lock (_handlers) _handlers.Remove(handler.Handle);
                    errorHandler?.Invoke(handle, code, message);
                };
                handler.Handle = Session.CallRPCAsync(rpc, args, handler, false);

                lock (_handlers) _handlers.Add(handler.Handle, handler);
                return handler.Handle;
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        public int CallStringAsync(string rpc, object[] args, Action<string> callback,
                                   Action<int, int, string> errorHandler = null) {
            _foregroundOperationRequested = true;

            try {
                var handler = new RpcAsyncHandler(rpc);
                handler.Callback = d => {
                    lock (_handlers) _handlers.Remove(handler.Handle);
                    callback(d);
                };
                handler.ErrorHandler = (handle, code, message) => {
                    lock (_handlers) _handlers.Remove(handler.Handle);
                    errorHandler?.Invoke(handle, code, message);
                };
                handler.Handle = Session.CallRPCAsync(rpc, args, handler, false);

                lock (_handlers) _handlers.Add(handler.Handle, handler);
                return handler.Handle;
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Calls an RPC that returns a multi-line string value.
        /// </summary>
        /// <param name="rpc">The name of the .M RPC.</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public string CallText(string rpc, params object[] args) {
            _foregroundOperationRequested = true;

            try {
                // The result is returned as is, with no null replacement as in CallString.
                return Session.CallRPCText(rpc, args);
            } finally {
                _foregroundOperationRequested = false;
            }
        }

        public void CancelQueuedRpcs() {
            // Drains everything still waiting. A call the loop has already dequeued still runs and
            // still gets its callback.
            while (_queuedRpcs.TryDequeue(out _)) { }
        }

        /// <summary>
        /// Utility.CommaTextToList fills an ArrayList, which is then copied into a typed string
        /// array for callbacks and ToList.
        /// </summary>
        private static string[] _getList(string data) {
            var rpcResult = new ArrayList();
            Utility.CommaTextToList(data, rpcResult);
            return (string[]) rpcResult.ToArray(typeof(string));
        }

        private void _backgroundRpcLoop() {
            using(PerformanceTrack.Track("DEFAULT").Comment("Initializing background RPC thread")) {
                while (true) {
                    // Each pass sleeps first, so even the first queued call waits at least one
                    // interval.
                    Thread.Sleep(BackgroundLoopInterval);

                    if (_shutdownInProcess) {
                        // At shutdown, queued calls are discarded without their callbacks being
                        // run.
                        CancelQueuedRpcs();
                        // The dictionary is copied with ToArray before iterating. Aborted handlers
                        // are neither disposed nor removed here.
                        KeyValuePair<int, RpcAsyncHandler>[] pending;
                        lock (_handlers) pending = _handlers.ToArray();
                        foreach (var h in pending) Session.CallRPCAbort(h.Key);
                        return;
                    }

                    // Example: with an interval of 30, a report is written once more than 30
                    // seconds have passed since the last one.
                    if(_asyncReportInterval != 0 && (DateTime.Now - _lastAsyncCheck).TotalSeconds > _asyncReportInterval) _writeAsyncRpcReport();

                    // The report check above runs even when the queue is empty.
                    if (_queuedRpcs.IsEmpty) continue;

                    // wait for foreground operation to finish
                    while (_foregroundOperationRequested) Thread.Sleep(BackgroundLoopInterval);

                    // execute background RPC call
                    if (!_queuedRpcs.TryDequeue(out var rpc)) continue;
                    object data = null;
                    try {
                        // On failure the error is shown and data stays null. The callback below
                        // still runs, receiving false, 0 or null after conversion.
                        data = rpc.ExecuteRpc(Session);
                    } catch (Exception ex) {
                        Service.Message.MessageService.ErrorMessage("Error in BackgroundRpcLoop", ex, "BackgroundRpcLoop");
                    }

                    // call callback
                    try {
                        // Callbacks run on this background thread, not on the thread that queued
                        // the call.
                        rpc.Callback?.Invoke(data);
                    } catch (Exception ex) {
                        // A throwing callback is reported and does not stop the loop.
                        Service.Message.MessageService.ErrorMessage(ex, $"Error raising background RPC callback ({rpc.RPC})");
                    }
                }
            }
        }

        private void _writeAsyncRpcReport() {
            try {
                var rpcStatus = new StringBuilder(4096);
                // The handlers are copied into an array so the report works from a fixed set.
                RpcAsyncHandler[] handlers;
                lock (_handlers) handlers = _handlers.Values.Where(x => x?.RpcName != null).ToArray();

                rpcStatus.AppendLine("Asynchronous RPC Status Report (.Net)");
                rpcStatus.AppendLine();
                rpcStatus.Append("\tTotal Active .Net Async RPCs: ");
                rpcStatus.Append(handlers.Length);

                var now = DateTime.Now;
                if (handlers.Length > 0) {
                    rpcStatus.AppendLine();
                    rpcStatus.AppendLine();

                    // Names are padded to the longest one. For example, with "ABC" and "LONGNAME",
                    // "ABC" is padded to 8 characters so the handle columns line up.
                    var maxLenName = handlers.Max(x => x.RpcName.Length);
                    foreach (var h in handlers) {
                        rpcStatus.Append("  ");
                        rpcStatus.Append(h.RpcName.PadRight(maxLenName));
                        rpcStatus.AppendFormat(" [{0}]", h.Handle);
                        // Elapsed time is rounded and grouped, so 1234.5 ms prints as "1,235ms".
                        rpcStatus.Append($"  ({(now - h.Started).TotalMilliseconds:###,###,##0}ms)");
                        if (h.CalledBy != null) {
                            rpcStatus.Append(" - ");
                            rpcStatus.Append(h.CalledBy.ToString());
                        }
                        rpcStatus.AppendLine();
                    }
                }
                
                LogService.Debug(rpcStatus.ToString(), "Async RPC Report");
            } catch (Exception ex) {
                LogService.Error(ex, "Error while writing Async RPC report");
            }

            // The timestamp is updated even when writing the report failed, so the next attempt
            // waits a full interval.
            _lastAsyncCheck = DateTime.Now;
        }

        private void _ensureBackgroundLoopSetup() {
            // A live thread is reused; otherwise a new one is made, which covers both the first
            // call and a loop that has exited.
            if (_backgroundRpcThread != null && _backgroundRpcThread.IsAlive) return;

            // A background thread does not keep the process alive on exit.
            _backgroundRpcThread = new Thread(_backgroundRpcLoop) {Name = "Background RPC Thread", IsBackground = true};
            _backgroundRpcThread.Start();
        }

        private void _eventManager_EhrShutdownInProcess() {
            // Checked by the Background* methods and by the loop on its next pass.
            _shutdownInProcess = true;
        }

        /// <summary>
        /// Unsubscribes, marks shutdown and aborts the loop thread instead of waiting for it to
        /// drain the queue.
        /// </summary>
        public void Dispose() {
            EventManager.EhrShutdownInProcess -= _eventManager_EhrShutdownInProcess;
            _shutdownInProcess = true;
            _backgroundRpcThread?.Abort();
        }
    }
}
