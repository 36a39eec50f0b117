/*
 * User-addable logger that appends every entry to a timestamped file under the common application
 * data directory, or to a path given to the constructor. It reuses the base class's formatting and
 * lazy file opening, and flushes after each entry so the file stays current if the process
 * crashes.
 */
using System;
using System.Runtime.CompilerServices;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Service.Logging.Loggers {

	[TypeDescription("Outputs log messages to a file in the AppData directory. Please be aware that this file may contain PII/PHI, depending on the actions taken after the logger is added.")]
	[RENSAVIO.Common.Util.SingleInstance]
	public class FileLogger : FileLoggerBase, IDisposable {

		// ----------------------------------------------------------------------------------------
		#region Overrides/Implementations

		protected override string	_logFileTag => "EhrFileLog";

		public override string	OutputsTo		=> LogLocation;
		public override bool	CanOpenOutput	=> true;
		public override string	Description		=>
			"Outputs log messages to a file in the AppData directory. " +
			"This is helpful when diagnosing an application crash or for submitting to support.\n" +
			"Please be aware that this file may contain PII/PHI.";

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Construction

		public FileLogger()
			{}

		/// <summary>
		/// Setting the path here means the generated timestamped name is never used.
		/// </summary>
		public FileLogger(string logFilePath) => _logLocation = logFilePath;

		#endregion
		// ----------------------------------------------------------------------------------------
		#region ILogger Overrides

		// Modified from FileLoggerBase so that it flushes the StreamWriter since this may be used to try and get info about a crash
		protected override void Write(LogRequest request) {
			// The base class opens the writer on the first write. An exception there is caught
			// inside base.Write, and the writer then stays null, so the flush is skipped.
			base.Write(request);
			_writer?.Flush();
		}
		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
