/*
 * Writes each request as one timestamped, level-tagged line to the debugger output. Any caller
 * stack trace and data string follow on their own lines. Opening the output is not supported.
 */
using System.Diagnostics;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Service.Logging.Loggers {

	[TypeDescription("This logger outputs messages to the debugger output stream.")]
	[RENSAVIO.Common.Util.SingleInstance]
	public class DebuggerOutputLogger : LoggerBase {
		
		// ----------------------------------------------------------------------------------------
		#region ILogger Implementations

		public override string	OutputsTo	=> "Debugger output.";
		public override string	Description => "This logger outputs messages to the debugger output stream.";
		public override bool	CanOpenOutput => false;

		public override void OpenOutput() {}

		protected override void Write(LogRequest request) {
			// The title falls back to the caller when the request has none; the exception text is
			// not included.
			var msg = $"{TimeStamp} {request.Level.Tag()} {GetTitle(request.Caller, request.Title)} - {request.Message}";
			System.Diagnostics.Debug.WriteLine(msg);
			// An empty stack trace is skipped, but an empty data string is still written.
			if (!string.IsNullOrEmpty(request.CallerStackTrace))
				System.Diagnostics.Debug.WriteLine(request.CallerStackTrace);
			if (request.DataString != null)
				System.Diagnostics.Debug.WriteLine(request.DataString);
		}

		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
