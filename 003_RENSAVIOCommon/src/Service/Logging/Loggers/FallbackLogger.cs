/*
 * Last-resort log used when a part of the logging system itself fails. Every entry goes to the
 * console and the debugger output. An entry reaches the file only in a debug session after the
 * user has agreed when asked. The answer is asked for once per instance and then cached.
 * Constructing the logger shreds every earlier file that carries its tag, and disposing it deletes
 * the current file if nothing was written.
 */
using System;
using System.IO;
using System.Diagnostics;
using RENSAVIO.Common.Debugging;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Service.Logging.Loggers {

	internal class FallbackLogger : FileLoggerBase {
		
		// ----------------------------------------------------------------------------------------
		#region Implementations
		public override string Description =>
			"This is a 'fallback' log which is used when an element of the logging system encounters an issue. "+
			"This handles situations where the standard logging system cannot log an issue because the issue is "+
			"with an element of the logging system.";
		
		#endregion
		// ----------------------------------------------------------------------------------------
		#region Overrides
		protected override string _logFileTag => "FallbackLog";
		#endregion
		// ----------------------------------------------------------------------------------------
		#region Members

		bool? _hasFileWriteAuthorization = null;

		#endregion
		// ----------------------------------------------------------------------------------------
		#region	Properties
		private bool HasFileWriteAuthorization {
			// The && at the call site means this runs, and the question appears, only inside a
			// debug session.
			get {
				if (!_hasFileWriteAuthorization.HasValue) {
					var result = MessageService.Ask(
						"An internal logging error has occurred.\n" +
						$"The fallback log location is:\n{LogLocation}\n\n" +
						"Can the error be written to this file on the hard drive? "+
						"If allowed to write, the log file may contain PII or PHI and will be safely deleted the next time EHR is launched.\n\n" +
						"IF YOU ARE NOT CURRENTLY WORKING WITH GARRALIN SUPPORT, CLICK 'NO'!",
						QuestionType.YesNo, "Permission to write log file", true
					);
					// Any answer other than Yes is stored as a refusal, and the question is not
					// asked again.
					_hasFileWriteAuthorization = result == InteractionResult.Yes;
				}
				return _hasFileWriteAuthorization.Value;
			}
		}
		#endregion
		// ----------------------------------------------------------------------------------------
		#region Construction

		public FallbackLogger() {
			// Runs before the log path is first read, so earlier files are shredded while this
			// run's file does not exist yet.
			_purgeExistingLogs();
		}
		
		#endregion
		// ----------------------------------------------------------------------------------------
		#region ILogger Overrides
		protected override void Write(LogRequest request) {
			// Everything is caught, because a failure here has no other log to report to.
			try {
				var msg = $"{TimeStamp} {request.Level.Tag()} {GetTitle(request.Caller, request.Title)} - {request.Message}";
				if (!String.IsNullOrEmpty(request.CallerStackTrace))
					msg += $"\n\nCaller Stacktrace:\n{request.CallerStackTrace}";
				if (!String.IsNullOrEmpty(request.DataString))
					msg += $"\n\nData String:\n{request.DataString}";

				// Console and debugger output are always written, whatever the user answered.
				Console.WriteLine(msg);
				System.Diagnostics.Debug.WriteLine(msg);
				if (DebugUtil.IsDebugSession && HasFileWriteAuthorization) {
					// The base class opens the file on first use and writes the full entry,
					// including the exception text.
					base.Write(request);
					// Flushed after each entry so the file is current even if the process ends
					// abruptly.
					_writer.Flush();
				}
			} catch (Exception e) {
				var msg = $"Failed to write to fallback log: {e.Unroll()}";
				Console.WriteLine(msg);
				System.Diagnostics.Debug.WriteLine(msg);
			}
		}

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Private Calls

		private void _purgeExistingLogs() {
			try {
				// Uses the same directory as the base class, so ordinary file logs there are not
				// touched unless their names start with this tag.
				var logDir = _getLogFileDirectory();
				if (!Directory.Exists(logDir))
					return;

				// Matches every file whose name starts with the tag, which covers logs left by
				// earlier runs.
				var files = Directory.GetFiles(logDir, _logFileTag + "*");
				foreach (var file in files) {
					try {
						IoHelper.Shred(file, 20);
					} catch (Exception ex) {
						// Each file is handled on its own, so one failure does not stop the rest.
						LogService.Error($"Failed to shred file '{file}'", ex);
					}
				}
			} catch { }
		}
		/// <summary>
		/// The base class disposes the writer first, so the length check below sees the final file
		/// size.
		/// </summary>
		public override void Dispose() {
			base.Dispose();
			try {

				if (File.Exists(LogLocation)) {
					var file = new FileInfo(LogLocation);
					// An empty file means nothing was written, so it is deleted.
					if (file.Length == 0)
						file.Delete();
				}
			} catch (Exception ex) {
				var msg = $"Exception while checking and deleting file: {ex.Unroll()}";
				Debug.WriteLine(msg);
				Console.WriteLine(msg);
			}
		}

		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
