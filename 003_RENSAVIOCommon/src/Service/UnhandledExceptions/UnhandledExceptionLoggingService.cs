/*
 * Sends unhandled errors from three sources to MessageService.ErrorMessage. Initialize hooks the
 * AppDomain and Windows Forms thread events. Constructing the helper window registers the
 * dispatcher of the calling thread, so Initialize must run on the WPF UI thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.UnhandledExceptions;

namespace RENSAVIO.Common.Service.UnhandledExceptions
{
    public class UnhandledExceptionLoggingService
    {
        private static bool _initialized;

        public static bool Enabled => _initialized;

        public static void Initialize()
        {
            new DispatcherUnhandledExceptionRegistrationHelper();

            if (_initialized)
                return;
            _initialized = true;

            var currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += CurrentDomain_UnhandledException;

            Application.ThreadException += Application_ThreadException;
        }

        /// <summary>
        /// Removing the handler before adding it means repeated registration of one dispatcher
        /// attaches it only once.
        /// </summary>
        internal static void RegisterDispatcher(Dispatcher dispatcher)
        {
            dispatcher.UnhandledException -= Dispatcher_UnhandledException;
            dispatcher.UnhandledException += Dispatcher_UnhandledException;
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageService.ErrorMessage("Unhandled exception in Application thread - Please contact GARRALIN support", e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; the as cast then passes null.
            MessageService.ErrorMessage("Unhandled exception in Application domain - Please contact GARRALIN support", e.ExceptionObject as Exception);
        }

        private static void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageService.ErrorMessage("Attempting to recover from unhandled exception in WPF Dispatcher - Please contact GARRALIN support", e.Exception);
            // Only dispatcher errors are marked handled, which lets the WPF application keep
            // running after the message.
            e.Handled = true;
        }
    }
}
