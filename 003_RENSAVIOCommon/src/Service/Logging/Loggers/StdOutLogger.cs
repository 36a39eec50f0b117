/*
 * Writes each request to standard output as one block. The block holds a timestamped header, then
 * the exception chain, the caller stack trace and the data string when present. Standard output is
 * flushed after every request so output redirected to a file is current.
 */
using System;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Service.Logging.Loggers {

	[TypeDescription("Outputs messages to the standard output stream (stdout).")]
	[SingleInstance]
	public class StdOutLogger : LoggerBase {

		// ----------------------------------------------------------------------------------------
		#region ILogger Implementations
		public override string	OutputsTo		=> "Standard Output stream (Stdout)";
		public override bool	CanOpenOutput	=> false;
		public override string	Description		=> "Logs messages to the standard output stream (stdout).\n"+
													"This can be retrieved by starting vim.exe with at least one command line argument and " +
													"redirecting stdout to a file (eg \"vim.exe /trace > %localappdata%\\outfile.txt\")";

		public override void OpenOutput() {}
		#endregion
		// ----------------------------------------------------------------------------------------
		#region ILogger Overrides

		protected override void Write(LogRequest request) {
			var msg = $"{TimeStamp} {request.Level.Tag()} {GetTitle(request.Caller, request.Title)} - {request.Message}";
			// The exception is unrolled so the inner exceptions are printed too.
			if (request.Exception != null)
				msg += $"\n{request.Exception.Unroll()}";
			if (!String.IsNullOrEmpty(request.CallerStackTrace))
				msg += $"\n\nCaller StackTrace:\n{request.CallerStackTrace}";
			if (!string.IsNullOrEmpty(request.DataString)) {
				msg += $"\n\nData String:\n{request.DataString}";
			}
			Console.WriteLine(msg);

			// When present, the data string is also printed once more on its own line after the
			// block.
			if (request.DataString != null)
				Console.WriteLine(request.DataString);
			
			// Flushing here means redirected output is written at once instead of waiting in the
			// buffer.
			Console.Out.Flush();
		}
		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
