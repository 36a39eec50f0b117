/*
 * Static entry point for all logging. Every call is forwarded to one ILogService instance, which
 * is created on first use unless one was assigned earlier. Overloads without a Caller capture one
 * with Caller.MyCaller() and pass it on to the Caller overload. All Debug, DebugCustom, DebugError
 * and DebugObject calls return at once outside a debug session. The short overloads check first,
 * so no Caller is captured in that case. The fallback methods write straight to FallbackLogger,
 * bypassing the service, and drop the request when no fallback logger is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using RENSAVIO.Common.Debugging;
using RENSAVIO.Common.Service.Logging.Loggers;
using RENSAVIO.Common.UI;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Service.Logging {

	public static class LogService {

		// ----------------------------------------------------------------------------------------
		#region Private/Internal Members
		
		internal static LoggerBase FallbackLogger { get; set; }
		
		/// <summary>
		/// Holds the service every static method forwards to. The Instance getter fills it on first
		/// read.
		/// </summary>
		private static ILogService _instance;

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Instance Management

		// Implements a default instantiation that then creates a new default service as needed.
		// However, also allows overriding of the default Service implementation via DI/IoC.
		public static ILogService Instance {
			// The first read creates the default service. An instance assigned through the
			// internal setter before that is used instead.
			get => _instance ?? (_instance = new DefaultLogService());
			// Assigning after loggers were added to the default service replaces that service
			// along with its loggers.
			internal set => _instance = value;
		}

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Add/Remove Logger Methods

		public static void AddLogger<T>(bool exclusive = false) where T : ILogger => Instance.AddLogger<T>(exclusive);
		/// <summary>
		/// Adds an existing logger instance, unlike the generic overload, which names a type and
		/// takes an exclusive flag.
		/// </summary>
		public static void AddLogger(ILogger logger) => Instance.AddLogger(logger);

		public static void RemoveLoggers<T>() where T : ILogger => Instance.RemoveLoggers<T>();
		/// <summary>
		/// The predicate is applied to each registered logger, and the ones it returns true for are
		/// removed.
		/// </summary>
		public static void RemoveLoggers(Func<ILogger, bool> shouldRemove) => Instance.RemoveLoggers(shouldRemove);

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Other Public Methods

		public static void ForceSynchronousLogging(bool forceSync) => Instance.ForceSynchronousLogging(forceSync);

		/// <summary>
		/// Each entry wraps one registered logger, which lets a UI list, pause, open or remove it.
		/// </summary>
		public static List<LoggerInfoViewModel> GetLoggerInfo() => Instance.GetLoggerInfo();

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Logging Methods: Info

		public static void Info(string message, string title = null) => Info(Caller.MyCaller(), message, title);

		/// <summary>
		/// Every Info overload ends here; the string overload captured its caller before
		/// forwarding.
		/// </summary>
		public static void Info(Caller caller, string message, string title = null) => Instance.Info(caller, message, title);

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Logging Methods: Warn

		public static void Warn(string message, string title = null) => Warn(Caller.MyCaller(), message, title);

		public static void Warn(Caller caller, string message, string title = null) => Instance.Warn(caller, message, title);
		
		#endregion
		// ----------------------------------------------------------------------------------------
		#region Logging Methods: Error

		public static void Error(string message, Exception ex = null, string title = null) => Error(Caller.MyCaller(), message, ex, title);
		/// <summary>
		/// Chosen when the second argument is a string, so that string becomes the title and no
		/// exception is attached.
		/// </summary>
		public static void Error(string message, string title) => Error(Caller.MyCaller(), message, null, title);
		public static void Error(Caller caller, string message, Exception ex = null, string title = null)
			=> Instance.Error(caller, message, ex, title);

		/// <summary>
		/// Exception-only overloads pass no message; the service decides how to present the
		/// exception.
		/// </summary>
		public static void Error(Exception ex, string title = null) => Error(Caller.MyCaller(), ex, title);
		public static void Error(Caller caller, Exception ex, string title = null) => Instance.Error(caller, ex, title);
		
		#endregion
		// ----------------------------------------------------------------------------------------
		#region Logging Methods: Debug

		public static void Debug(string message, string title = null) {
			// Checked here as well as in the Caller overload so that Caller.MyCaller() is skipped
			// outside a debug session.
			if (!DebugUtil.IsDebugSession)
				return;

			Debug(Caller.MyCaller(), message, title);
		}

		/// <summary>
		/// Callers that already hold a Caller come in here directly, so the debug-session check is
		/// repeated.
		/// </summary>
		public static void Debug(Caller caller, string message, string title = null) {
			if (!DebugUtil.IsDebugSession)
				return;

			Instance.Debug(caller, message, title);
		}

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Logging Methods: Debug Custom

		public static void DebugCustom(string customLevel, Caller caller, string message, string title = null) {
			// A custom level string goes with the request, and only in a debug session.
			if (!DebugUtil.IsDebugSession)
				return;

			Instance.DebugCustom(customLevel, caller, message, title);
		}
		#endregion
		// ----------------------------------------------------------------------------------------
		#region Logging Methods: DebugError

		public static void DebugError(string message, Exception ex = null, string title = null) {
			// DebugError gets the same double check as Debug, so nothing is captured or forwarded
			// outside a debug session.
			if (!DebugUtil.IsDebugSession)
				return;

			DebugError(Caller.MyCaller(), message, ex, title);
		}

		public static void DebugError(Caller caller, string message, Exception ex = null, string title = null) {
			if (!DebugUtil.IsDebugSession)
				return;

			Instance.DebugError(caller, message, ex, title);
		}

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Logging Methods: DebugObject

		public static void DebugObject(object data, string title = null) {
			// The object is handed on unchanged to the service's DebugObject.
			if (!DebugUtil.IsDebugSession)
				return;

			DebugObject(Caller.MyCaller(), data, title);
		}

		public static void DebugObject(Caller caller, object data, string title = null) {
			if (!DebugUtil.IsDebugSession)
				return;

			Instance.DebugObject(caller, data, title);
		}
		
		#endregion
		// ----------------------------------------------------------------------------------------
		#region Fallback Logging Methods

		internal static void FallbackLog(LogRequest request, ILogger faulting, Exception ex) {
			// Called when a logger threw while handling a request; with no fallback logger set,
			// the failure is dropped silently.
			if (FallbackLogger == null)
				return;

			// Indents every line of the failed request's text with a tab. For example, "LogLevel:
			// Error\nCaller: X\n" becomes "\tLogLevel: Error\n\tCaller: X\n\t".
			var innerMsg = $"\t{String.Join("\n\t", request.ToString().Split('\n'))}";
			var outerMsg = $"Exception in {faulting.GetType().Name} while logging request:\n{innerMsg}";

			// Logged as DebugError with a null title, so the title falls back to this method's
			// caller.
			FallbackLogger.Log(LogRequest.DebugError(Caller.MyCaller(), outerMsg, null, ex));
		}
		
		/// <summary>
		/// Checked before capturing the caller, so nothing is captured when no fallback logger
		/// exists.
		/// </summary>
		internal static void FallbackLog(string message, string title = null, Exception ex = null) {
			if (FallbackLogger == null)
				return;

			FallbackLog(Caller.MyCaller(), message, title, ex);
		}
		internal static void FallbackLog(Caller caller, string message, string title = null, Exception ex = null) {
			if (FallbackLogger == null)
				return;

			// Goes straight to the fallback logger rather than through Instance, so the failing
			// loggers are not invoked again.
			FallbackLogger.Log(LogRequest.DebugError(caller, message, title, ex));
		}

		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
