/*
 * Gives static access to one keepalive service. It is built lazily from the command-line interval
 * argument, and enabling and disabling are forwarded to it.
 */
using RENSAVIO.Common.VueCentric.Events;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Util;


namespace RENSAVIO.Common.Service.SocketKeepalive
{
    public static class SocketKeepaliveService
    {
        private static ISocketKeepaliveService _instance;

        static SocketKeepaliveService()
        {
            // The shutdown handler is attached only when running inside the EHR.
            if (!ProgramContext.IsEhr) return;
            EventManager.EhrShutdownInProcess += _eventManager_EhrShutdownInProcess;
        }

        public static ISocketKeepaliveService Instance
        {
            get
            {
                return _instance ?? (_instance = new SocketKeepaliveServiceDefault(Constants.CommandLineArguments.ARGV_SOCKET_KEEPALIVE_INTERVAL.AsInt));
            }
            set
            {
                _instance?.TryDispose();
                _instance = value;
            }
        }

        public static void Disable() => Instance.Disable();

        public static void Enable() => Instance.Enable();

        private static void _eventManager_EhrShutdownInProcess()
        {
            _instance?.TryDispose();
            // Clearing the field after disposal means any later access builds a fresh service.
            _instance = null;
        }
    }
}
