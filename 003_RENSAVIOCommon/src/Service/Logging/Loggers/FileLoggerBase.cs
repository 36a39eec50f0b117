/*
 * Base for loggers that write to a file. The path is worked out on first read from the common
 * application data directory, the subclass's tag and a timestamp to the millisecond, and stays
 * fixed afterwards. The writer opens in append mode on the first write, after the directory is
 * made if missing. Write errors are caught and printed to the debugger and the console. Disposing
 * closes the writer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Service.Logging.Loggers {
	public abstract class FileLoggerBase : LoggerBase, IDisposable {

		// ----------------------------------------------------------------------------------------
		#region Members/Properties

		protected StreamWriter _writer;

		protected string _logLocation;
		/// <summary>
		/// Computed once, so the file name's timestamp is the time of the first read rather than
		/// the first write.
		/// </summary>
		public string	LogLocation		=> _logLocation ?? (_logLocation = _getLogFilePath());

		protected abstract string	_logFileTag		{ get; }

		#endregion
		// ----------------------------------------------------------------------------------------
		#region ILogger Implementations
		public override bool	CanOpenOutput	=> true;

		public override string	OutputsTo		=> LogLocation;

		/// <summary>
		/// Starts a process with the log file as its file name, so Windows opens it with the
		/// application associated with .log files.
		/// </summary>
		public override void OpenOutput() {
			using (var proc = new Process()) {
				proc.StartInfo.FileName = LogLocation;
				proc.Start();
			}
		}

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Open/Close

		protected virtual void _ensureLogDir() {
			var logDir = Path.GetDirectoryName(LogLocation);

			if (Directory.Exists(logDir))
				return;

			// Created through IoHelper only when the directory is missing.
			IoHelper.CreatePublicReadWriteDirectory(logDir);
		}

		protected virtual string _getLogFilePath() {
			var dir = _getLogFileDirectory();
			// Produces names such as "EhrFileLog_yyyy-MM-dd_HH.mm.ss.fff.log" with the current
			// local time filled in.
			var logFileName = $"{_logFileTag}_{DateTime.Now:yyyy-MM-dd_HH.mm.ss.fff}.log";

			// Plain concatenation works because the directory path ends with a backslash.
			return dir + logFileName;
		}

		protected virtual string _getLogFileDirectory() {
			var dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			return dir + "\\GARRALIN\\RPMSEHR\\Logs\\";
		}
		
		private void _initialize() {
			// The null check ensures the writer is opened only once per instance.
			if (_writer == null) {
				_ensureLogDir();
				// Append mode keeps existing content when a subclass supplies a path to an
				// existing file.
				_writer = File.AppendText(LogLocation);
			}
		}

		public virtual void Dispose() {
			try {
				// The null-conditional call covers loggers that never wrote and so never opened a
				// file.
				_writer?.Dispose();
			} catch (Exception ex) {
				var msg = $"Exception disposing {GetType().Name} - {ex.Unroll()}";
				Debug.WriteLine(msg);
				Console.WriteLine(msg);
			}
		}

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Write

		protected override void Write(LogRequest request) {
			// Failures to open or write are caught here and printed, so they never reach the
			// service.
			try {
				_initialize();

				var msg = $"{TimeStamp} {request.Level.Tag()} {GetTitle(request.Caller, request.Title)} - {request.Message}";
				if (request.Exception != null)
					msg += $"\n{request.Exception.Unroll()}";
				if (!String.IsNullOrEmpty(request.CallerStackTrace))
					msg += $"\n\nCaller StackTrace:\n{request.CallerStackTrace}";
				if (!string.IsNullOrEmpty(request.DataString)) {
					msg += $"\n\nData String:\n{request.DataString}";
				} 
				_writer.WriteLine(msg);
				if (request.DataString != null)
					_writer.WriteLine(request.DataString);
			} catch(Exception ex) {
				var msg = $"Exception writing LogRequest: {GetType().Name} - {ex.Unroll()}";
				Debug.WriteLine(msg);
				Console.WriteLine(msg);
			}
		}

		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
