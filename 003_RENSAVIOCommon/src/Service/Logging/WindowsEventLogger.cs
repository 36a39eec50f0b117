/*
 * Writes error-level requests to the Windows Application event log and ignores every other level.
 * Each entry combines the process name, the message, an unrolled exception chain and any captured
 * caller stack trace. If writing the entry fails, the failure is reported back through the log
 * service while a reentrancy flag is set. That report is routed back to this logger, and the flag
 * makes it return at once instead of recursing. Any other exception is caught and printed to the
 * console so it never escapes to the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using RENSAVIO.Common.Extensions;

namespace RENSAVIO.Common.Service.Logging {
	public class WindowsEventLogger : ILogger {

		// ----------------------------------------------------------------------------------------
		#region Private Members
		
		private const int		EVENT_ID		= 1000;
		/// <summary>
		/// Every entry is written under this fixed source name with the fixed event id.
		/// </summary>
		private const string	EVENT_SOURCE	= ".NET Runtime";

		private static readonly string	AppName	= Process.GetCurrentProcess().ProcessName;
		private static readonly string	divider	= $"\n{new string('-', 20)}\n";

		/// <summary>
		/// Set only while this logger reports its own write failure through the log service, so the
		/// nested Log call returns at once.
		/// </summary>
		private bool _reentrant = false;

		#endregion
		// ----------------------------------------------------------------------------------------
		#region ILogger Public Members

		public bool		CanOpenOutput	=> false;
		public string	Description		=> "Logs errors to the Windows event logs. Does not log any other event types.";
		public string	OutputsTo		=> "Windows event logs";
		public bool		PauseLogging	{ get; set; }

		public void Log(LogRequest request) {
			try {
			// Only Error and DebugError requests pass. A paused logger, or a call made during the
			// failure report, returns without writing.
			if ((_reentrant || PauseLogging) ||
				(request.Level != LogLevel.Error && request.Level != LogLevel.DebugError))
				return;

			using (var log = new EventLog("Application")) {
				log.Source = EVENT_SOURCE;

				var msg = $"Error in process '{AppName}'\n\n{request.Message}\n{UnrollNoDataDicts(request.Exception)}";
				if (!string.IsNullOrEmpty(request.CallerStackTrace))
					msg += $"\n\nCaller StackTrace:\n{request.CallerStackTrace}";

				try {
					log.WriteEntry(msg, EventLogEntryType.Error, EVENT_ID);
				} catch (Exception e) {
					// Must be set before calling LogService.Error, because that call can come back
					// into Log on this same instance.
					_reentrant = true;
					LogService.Error(e, "Exception while logging error to Windows event logs");
				} finally {
					_reentrant = false;
				}
			}
			} catch (Exception ex) {
				// The outer catch keeps any failure, including one from building the message, out
				// of the caller's code path.
				Console.WriteLine($"Error in WindowsEventLogger.Log\n{UnrollNoDataDicts(ex)}");
			}
		}

		public void OpenOutput() {}

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Improvised Exception Messaging
		
		private static string _formatExceptionText(Exception e) {
			if (e == null)
				return "Null exception object - Cannot format text of null exception";
			return $"{e.GetType()} - {e.Message}\n{e.StackTrace}";
		}

		/// <summary>
		/// Walks the InnerException chain and prepends each level's text, so the innermost
		/// exception ends up first. With an outer and one inner exception the result is the inner's
		/// text, a blank line, then the outer's. A WebException replaces the text gathered so far
		/// with its response body, or with a note when that body cannot be read.
		/// </summary>
		private static string UnrollNoDataDicts(Exception e) {
			if (e == null)
				return "[NULL Exception object]";

			var msg = "";
			for (var ex = e; ex != null; ex = ex.InnerException) {
				// The members of an AggregateException are unrolled recursively and prepended,
				// each followed by the divider.
				if (ex is AggregateException ae) {
					msg = _formatExceptionText(ex) + divider + msg;

					foreach (var ie in ae.InnerExceptions)
						msg = UnrollNoDataDicts(ie) + divider + msg + "\n\n";
					break;
				} else if (ex is WebException wex) {
					try {
						using (var sr = new StreamReader(wex.Response.GetResponseStream()))
							msg = sr.ReadToEnd();
					} catch (Exception webex) {
						msg = $"[Could not read WebException response stream: {webex.Message}]";
					}
				} else {
					msg = _formatExceptionText(ex) + "\n\n" + msg;
				}
			}

			// Trimming drops the trailing blank lines left by the prepend pattern.
			return msg.Trim();
		}

		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
