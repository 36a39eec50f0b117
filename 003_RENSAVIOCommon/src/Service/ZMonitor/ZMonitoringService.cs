/*
 * Gives static access to one lazily created IZmonitor, ZMonitorDefault by default, forwarding its
 * settings and disposing it when shutdown begins.
 */
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.VueCentric.Events;


namespace RENSAVIO.Common.Service.ZMonitor
{
    public static class ZMonitoringService
    {
        private static IZmonitor _instance;

        /// <summary>
        /// The shutdown handler is attached the first time the class is used.
        /// </summary>
        static ZMonitoringService() { EventManager.EhrShutdownInProcess += _eventManager_EhrShutdownInProcess; }

        public static IZmonitor Instance
        {
            get => _instance ?? (_instance = new ZMonitorDefault());
            set
            {
                // Assigning the current instance again is ignored; any other assignment disposes
                // the old instance first.
                if (Equals(_instance, value)) return;
                _instance?.TryDispose();
                _instance = value;
            }
        }

        public static int IntervalMs
        {
            get => Instance.IntervalMs;
            set => Instance.IntervalMs = value;
        }

        public static bool LoggingEnabled
        {
            get => Instance.LoggingEnabled;
            set => Instance.LoggingEnabled = value;
        }

        public static bool RunZIndexMonitor
        {
            get => Instance.RunZIndexMonitor;
            set => Instance.RunZIndexMonitor = value;
        }

        private static void _eventManager_EhrShutdownInProcess()
        {
            // If the monitor was never used, shutdown skips disposal instead of creating one.
            if (_instance == null) return;
            _instance.TryDispose();
        }
    }
}
