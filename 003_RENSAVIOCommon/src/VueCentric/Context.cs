/*
 * Static access to the host context objects of this process, through one VueCentricContextProvider.
 * The first use starts the library's own services: the file log, unhandled-exception reports, the
 * design-mode tracker and, inside the EHR, the socket keepalive and the z-order monitor. A piece
 * that fails to start is logged and the others still start.
 */
using System;
using System.Diagnostics;
using CIA_CSS;
using CIA_VIM;
using CSS_Encounter;
using CSS_Patient;
using CSS_Site;
using CSS_User;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Logging.Loggers;
using RENSAVIO.Common.Service.SocketKeepalive;
using RENSAVIO.Common.Service.UnhandledExceptions;
using RENSAVIO.Common.Service.ZMonitor;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.VueCentric
{
    public static class Context
    {
        private static readonly VueCentricContextProvider _provider = new VueCentricContextProvider();

        static Context()
        {
            _start(() => {
                LogService.AddLogger<FileLogger>(true);
                LogService.Info($"vcCommon started in {Process.GetCurrentProcess().ProcessName}", "Start-up");
            });
            _start(UnhandledExceptionLoggingService.Initialize);
            if (ProgramContext.IsEhr) {
                _start(SocketKeepaliveService.Enable);
                _start(() => ZMonitoringService.RunZIndexMonitor = true);
            }
            _start(DesignModeTracker.Initialize);
        }

        public static ICSS_Session Session => _provider.Session;
        public static ICSS_Patient Patient => _provider.Patient;
        public static ICSS_Encounter Encounter => _provider.Encounter;
        public static ICSS_User User => _provider.User;
        public static ICSS_Site Site => _provider.Site;
        public static IVIM Vim => _provider.Vim;
        public static DateTime HostDateTime => Session.HostDateTime;
        public static double FMNow => _provider.FMNow;
        public static double FMToday => _provider.FMToday;

        /// <summary>
        /// Shows the text in the host's status bar, through the host's local event "STATUS".
        /// </summary>
        public static void SetStatus(string text) => Session.EventFireLocal("STATUS", text);

        /// <summary>
        /// Releases the host objects; the next use fetches them again.
        /// </summary>
        public static void ReleaseAll() => _provider.Dispose();

        private static void _start(Action start)
        {
            try {
                start();
            } catch (Exception x) {
                LogService.Error(x, "Error starting vcCommon service");
            }
        }
    }
}
