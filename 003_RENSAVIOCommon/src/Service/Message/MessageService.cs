/*
 * Static entry point for user messages. Each call is logged through LogService, the registered
 * IMessageService instances are prepared, a title is taken from the calling method when none is
 * given, and then the message goes to those services. A question stops at the first service that
 * gives an answer, while information, warning and error messages go to every service. Host windows
 * are tracked until they close, and before each message the last active one is handed to every
 * MessageBoxService as its owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using RENSAVIO.Common.Debugging;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Threading;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Service.Message
{
    public static class MessageService
    {
        /// <summary>
        /// Read once when the type initializes. When true, _ensureService does nothing.
        /// </summary>
        private static readonly bool _isBeingRunInDesigner = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        private static readonly SynchronizedCollection<IMessageService> _services = new SynchronizedCollection<IMessageService>();
        private static readonly SynchronizedCollection<Window> _windowHosts = new SynchronizedCollection<Window>();


        public static void RegisterService(IMessageService instance)
        {
            // An instance already found by Contains is not added again.
            if (!_services.Contains(instance))
                _services.Add(instance);
        }

        /// <summary>
        /// Only types marked SingleInstanceAttribute are checked for duplicates, and only against
        /// services of exactly type T. Any other type gets a new instance on every call.
        /// </summary>
        public static void RegisterService<T>() where T : IMessageService
        {
            var tType = typeof(T);

            if (tType.HasAttribute<SingleInstanceAttribute>(false)) {
                var matching = (T)_services.FirstOrDefault(x => x.GetType() == tType);
                if (matching != null)
                    return;
            }

            var service = _buildService<T>();
            _services.Add(service);
        }

        public static void UnRegister<T>() where T : IMessageService
        {
            var toRemove = _services.Where(x => x is T).ToList();
            foreach (var item in toRemove)
            {
                _services.Remove(item);
            }
        }

        public static void UnRegister(IMessageService instance)
            => _services.Remove(instance);

        /// <summary>
        /// Each window is added once and is removed by _host_Closed when it closes, so a closed
        /// window is never picked as an owner.
        /// </summary>
        public static void RegisterHostWindow(Window host)
        {
            if (_windowHosts.Contains(host))
                return;

            _windowHosts.Add(host);
            host.Closed += _host_Closed;
        }
      
        /// <summary>
        /// Services are asked in registration order. The first answer other than NoResponse is
        /// logged and returned, and later services are not asked. The log entry is written after
        /// the question, so it can record the response.
        /// </summary>
        public static InteractionResult Ask(string message, QuestionType qType = QuestionType.YesNo, string title = null, bool isWarning = false)
        {
            _ensureService();
            // With no title, the caption is the full name of the method that called Ask, for
            // example "MyApp.Views.Editor.Save".
            if (title == null)
                title = _getCallerName();

            var msgSvcRslt = InteractionResult.NoResponse;
            foreach (var msgSvc in _services) {
                msgSvcRslt = msgSvc.Ask(message, qType, title, isWarning);
                if (msgSvcRslt != InteractionResult.NoResponse) {
                    LogService.Debug(Caller.MyCaller(), _logString(MessageType.Question, message, title, isWarning, qType, msgSvcRslt), $"Question Answered");
                    return msgSvcRslt;
                }
            }

            LogService.Debug(Caller.MyCaller(), _logString(MessageType.Question, message, title, isWarning, qType, msgSvcRslt), $"Question Not Answered");
            return InteractionResult.NoResponse;
        }

        public static void InfoMessage(string message, string title = null)
        {
            // The entry is logged before any service is prepared, so it is written even when no
            // box is shown, such as in the designer or outside the EHR.
            LogService.Info(Caller.MyCaller(), _logString(MessageType.Info, message), title);
            _ensureService();
            if (title == null)
                title = _getCallerName();

            foreach (var msgSvc in _services)
                msgSvc.InfoMessage(message, title);
        }

        public static void WarnMessage(string message, string title = null)
        {
            LogService.Warn(Caller.MyCaller(), _logString(MessageType.Warning, message), title);
            _ensureService();
            if (title == null)
                title = _getCallerName();

            foreach (var msgSvc in _services)
                msgSvc.WarnMessage(message, title);
        }

        public static void ErrorMessage(string message, string title = null)
        {
            LogService.Error(Caller.MyCaller(), _logString(MessageType.Error, message), null, title);
            _ensureService();
            if (title == null)
                title = _getCallerName();

            foreach (var msgSvc in _services)
                msgSvc.ErrorMessage(message, title);
        }

        public static void ErrorMessage(string message, Exception ex, string title = null)
        {
            LogService.Error(Caller.MyCaller(), _logString(MessageType.Error, message), ex, title);
            _ensureService();
            if (title == null)
                title = _getCallerName();

            foreach (var msgSvc in _services)
                msgSvc.ErrorMessage(message, ex, title);
        }

        public static void ErrorMessage(Exception ex, string title = null)
        {
            // The log says no message was supplied. The box shows the fixed prefix "An error has
            // occurred. ", after which MessageBoxService adds the exception text below a dashed
            // line.
            LogService.Error(Caller.MyCaller(), _logString(MessageType.Error, "No message supplied"), ex, title);
            _ensureService();
            if (title == null)
                title = _getCallerName();
            var msg = "An error has occurred. ";

            foreach (var msgSvc in _services)
                msgSvc.ErrorMessage(msg, ex, title);
        }

        public static void DebugErrorMessage(string message, string title = null)
        {
            // Outside a debug session nothing is logged or shown.
            if (!DebugUtil.IsDebugSession)
                return;

            LogService.DebugError(Caller.MyCaller(), message, null, title);

            // The default title gets the " [DEBUG]" suffix here, because the lookup inside
            // ErrorMessage would name this method instead. ErrorMessage then logs the message
            // again at error level.
            if (title == null)
                title = _getCallerName() + " [DEBUG]";
            MessageService.ErrorMessage(message, title);
        }

        public static void DebugErrorMessage(string message, Exception ex, string title = null)
        {

            if (!DebugUtil.IsDebugSession)
                return;

            LogService.DebugError(Caller.MyCaller(), message, ex, title);

            if (title == null)
                title = _getCallerName() + " [DEBUG]";
            MessageService.ErrorMessage(message, ex, title);

        }

        public static void DebugErrorMessage(Exception ex, string title = null)
        {

            if (!DebugUtil.IsDebugSession)
                return;

            LogService.DebugError(Caller.MyCaller(), ex, title);

            if (title == null)
                title = _getCallerName() + " [DEBUG]";
            MessageService.ErrorMessage(ex, title);
        }

        private static T _buildService<T>()
            where T : IMessageService
        {
            var tType = typeof(T);
            // Takes the first public constructor that has no parameters or only optional ones. If
            // none is found, it throws an ArgumentException that names the type.
            var ctor = tType.GetConstructors().FirstOrDefault(x => x.GetParameters().Length == 0 || x.GetParameters().All(s => s.IsOptional));

            if (ctor == null)
                throw new ArgumentException($"The IMessageService type specified ({tType.Name}) does not have a parameterless constructor");
            return (T)ctor.Invoke(null);
        }

        /// <summary>
        /// Runs before each message. It returns at once in the designer, or when the UI context is
        /// not initialized or this is not the EHR, and leaves the service list unchanged. Otherwise
        /// it sets the host window and registers a default MessageBoxService if the list is empty.
        /// </summary>
        private static void _ensureService()
        {
            if (_isBeingRunInDesigner)
                return;
            if (UiSyncContext.IsInitialized && ProgramContext.IsEhr) {
                _setMessageBoxHost();
            } else {
                return;
            }

            if (_services.Count == 0)
                RegisterService<MessageBoxService>();
        }

        private static string _getCallerName()
        {
            // Frame 0 is this method and frame 1 is the public MessageService method, so frame 2
            // is the code that called the service.
            var frame = new StackFrame(2); //Grab last caller before calls to this service
            var method = frame.GetMethod();
            return method.DeclaringType.FullName + "." + method.Name;
        }

        private static void _host_Closed(object sender, EventArgs e)
        {
            var host = (Window)sender;
            _windowHosts.Remove(host);
        }

        /// <summary>
        /// Builds a multi-line entry. An information message gives lines for MessageType Info, an
        /// empty Title, Is Warning False and the Message. Question-type and response lines are
        /// added only for questions.
        /// </summary>
        private static string _logString(MessageType mType, string message, string title = null, bool isWarning = false, QuestionType qType = QuestionType.OkCancel, InteractionResult response = InteractionResult.NoResponse)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"MessageType: {mType}");
            sb.AppendLine("Title: " + title);
            sb.AppendLine($"Is Warning: {isWarning}");
            if (mType == MessageType.Question) {
                sb.AppendLine($"Question Type: {qType}");
                sb.AppendLine($"Response: {response}");
            }
            sb.AppendLine("Message: " + message);
            return sb.ToString();
        }

        /// <summary>
        /// Picks the last registered window whose IsActive is true, or null if none is active, and
        /// sets it on every MessageBoxService. A null host sends those services to their unowned
        /// branches.
        /// </summary>
        private static void _setMessageBoxHost()
        {
            UiSyncContext.OnUI(v => {
                // Find currently-active child
                var hostWin = _windowHosts.LastOrDefault(x => x.IsActive);

                // Loop through (only MessageBoxServices)
                foreach (var msgSvc in _services.Where(x => x is MessageBoxService))
                {
                    (msgSvc as MessageBoxService).SetHost(hostWin);
                }
            });
        }
    }
}
