/*
 * Receives completion notices for one asynchronous server-side call. It times the call from
 * construction and forwards the result data or the error details to delegates the caller assigns.
 * Dispose swaps both delegates for no-ops, so a completion that arrives later does nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using RENSAVIO.Common.Debugging;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Performance;
using RENSAVIO.Common.Service.Logging;
using Constants = RENSAVIO.Common.Constants;

namespace RENSAVIO.Common.VueCentric {
    internal class RpcAsyncHandler : CIA_CSS.ICSS_SessionEvents, IDisposable {
        private PerformanceTrack.TrackingToken _track;
        public RpcAsyncHandler(string rpcName) {
            RpcName = rpcName;

            // ReSharper disable ExplicitCallerInfoArgument
            _track = PerformanceTrack.Track("VcCommon RPC Async Handler");
            // The caller is recorded only in debug sessions and stays null otherwise; the
            // pending-call report prints it when present.
            if (DebugUtil.IsDebugSession) CalledBy = Caller.FirstFromOtherAssembly(null);
            // ReSharper restore ExplicitCallerInfoArgument
        }
        
        public Action<string> Callback { get; set; }

        public Caller CalledBy { get; }
        
        public bool Disposed { get; private set; }
        
        public Action<int, int, string> ErrorHandler { get; set; }
        
        public int Handle { get; set; }
        
        public DateTime Started { get; } = DateTime.Now;
        
        public string RpcName { get; }

        /// <summary>
        /// Session events are ignored; only RPC completions matter to this handler.
        /// </summary>
        public void EventCallback(string eventType, string eventStub) { }

        public void RPCCallback(int handle, string data) {
            _track?.Comment($"Async RPC: '{RpcName}' ({handle}) completed successfully\n\nData:\n{data}");
            _track?.Dispose();
            // Callback is invoked without a null check, so it must be assigned before the call can
            // complete.
            Callback(data);
        }

        public void RPCCallbackError(int handle, int errorCode, string errorText) {
            _track?.Comment($"Async RPC: '{RpcName}' ({handle}) completed with error ({errorCode}) - {errorText}");
            _track?.Dispose();
            LogService.Error($"Async RPC [{handle}] error {errorCode}: {errorText}");
            // The error is logged even when no ErrorHandler is set.
            ErrorHandler?.Invoke(handle, errorCode, errorText);
        }

        public void Dispose() {
            Disposed = true;
            _track?.Dispose();
            _track = null;
            Callback = _noOpCallback;
            ErrorHandler = _noOpErrorHandler;
        }

        private static void _noOpCallback(string a) { }

        private static void _noOpErrorHandler(int a, int b, string c) { }
    }
}
