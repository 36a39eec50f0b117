/*
 * Keeps the server socket alive while a modal dialog is open. A timer first checks after one
 * second and then every Interval seconds. On each tick where the main window is disabled, it hands
 * an RPC call to UiSyncContext.OnUI. Enable and Disable throw once the service is disposed, while
 * Dispose may be called repeatedly.
 */
using System;
using System.Threading;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Threading;
using RENSAVIO.Common.Win32;
using RENSAVIO.Common.Win32.Types;
using static RENSAVIO.Common.Util.ProgramContext;
using static RENSAVIO.Common.VueCentric.RpcClient;

namespace RENSAVIO.Common.Service.SocketKeepalive
{
    /// <summary>
    /// Uses interval-based blocking Timer (not async) because
    ///   during heavy User interface interaction, async
    ///   tasks would queue up for repeated attempts
    /// </summary>
    public class SocketKeepaliveServiceDefault : ISocketKeepaliveService
    {
        public const int CHECK_DELAY_INIT = 1000;
        private bool _disposed;
        private bool _enabled;
        private Timer _keepaliveTimer;

        public int Interval { get; private set; } = 30;

        public SocketKeepaliveServiceDefault(int intervalInSeconds)
        {
            Interval = intervalInSeconds;
        }

        public void Disable()
        {
            _assertStateIsValid();
            _keepaliveTimer?.Dispose();
            _enabled = false;
        }

        public void Dispose()
        {
            _enabled = false;
            _keepaliveTimer?.Dispose();
            _disposed = true;
        }

        public void Enable()
        {
            _assertStateIsValid();
            _enabled = true;
            _keepaliveTimer?.Dispose();
            // CHECK_DELAY_INIT serves as both the first delay and the seconds-to-milliseconds
            // factor, so an Interval of 30 gives a 30,000 ms period. An Interval of 0 makes the
            // timer fire once only. Any earlier timer is disposed first so timers never stack.
            _keepaliveTimer = new Timer(_timerCallback, null, CHECK_DELAY_INIT, Interval * CHECK_DELAY_INIT);
        }

        private void _assertStateIsValid()
        {
            if (_disposed) throw new ObjectDisposedException("SocketKeepaliveServiceDefault");
        }

        private bool _isModalOpen(bool defaultAssumption = true)
        {
            // When the main window is unknown or its info cannot be read, the caller's assumption
            // is returned; the timer uses the default true, so it sends the heartbeat. Where the
            // window lookup itself is missing (no user32 outside Windows) the window is unknown.
            IntPtr mainHandle;
            try { mainHandle = MainWindowHandle; } catch (Exception) { return defaultAssumption; }
            if (mainHandle == IntPtr.Zero) return defaultAssumption;
            var wi = new WINDOWINFO(true);
            if (!API.GetWindowInfo(mainHandle, ref wi)) return defaultAssumption;
            // The main window counts as showing a modal exactly when its disabled style bit is
            // set.
            return (wi.dwStyle & 0x08000000) == 0x08000000;
        }

        private void _performHeartbeat()
        {
            try
            {
                LogService.Debug("Modal window open: sending 'ORWD DT' RPC to ensure socket is not closed due to timeout");
                CallString("ORWD DT", "N");
            }
            catch (Exception x)
            {
                // Failures are logged and not rethrown, so one failed heartbeat leaves later ticks
                // running.
                LogService.Error(x);
            }
        }

        private void _timerCallback(object state)
        {
            if (!_isModalOpen()) return;
            UiSyncContext.OnUI(_performHeartbeat);
        }
    }
}
