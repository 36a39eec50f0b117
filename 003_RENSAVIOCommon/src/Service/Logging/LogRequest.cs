/*
 * Carries one log entry from the service to each logger: level, caller, title, message, exception
 * and optional data. Requests are made only through the static factories, which pick the level and
 * the constructor. Every constructor requires a Caller, and a missing title falls back to the
 * caller's string form. When an exception is attached, the constructor also captures a stack trace
 * that starts at the first frame outside the assembly it compares against by name.
 */
using System;
using System.Diagnostics;
using System.Text;
using RENSAVIO.Common.Extensions;

namespace RENSAVIO.Common.Service.Logging {

	public class LogRequest {

		// ----------------------------------------------------------------------------------------
		#region Member/Properties

		public LogLevel	Level			{ get; set; }
		/// <summary>
		/// Never null after construction, because the constructor throws on a null caller.
		/// </summary>
		public Caller	Caller			{ get; set; }
		public string	Message			{ get; set; }
		public string	Title			{ get; set; }
		public Exception Exception		{ get; set; }
		/// <summary>
		/// Set only for DebugCustom requests, which carry a free-form level name in place of a
		/// fixed level.
		/// </summary>
		public string	CustomDebugLevel { get; set; }
		public string	CallerStackTrace { get; set; }
		/// <summary>
		/// Set by DebugObject. DataString is not filled by any constructor here, so loggers check
		/// it for null before use.
		/// </summary>
		public object	DataObject		{ get; set; }
		public string	DataString		{ get; set; }

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Construction
		private LogRequest(LogLevel level, Caller caller, string message, string title = null, Exception ex = null, object data = null) {
			// Rejecting null here lets every logger read Caller without checking.
			Caller = caller ?? throw new ArgumentNullException(nameof(caller));
			Level = level;
			Message = message;
			// Uses the caller's implicit string form as the title when no title is given.
			Title = title ?? Caller;
			Exception = ex;
			DataObject = data;

			// The frame walk runs only when an exception is attached, so plain requests skip it.
			if (Exception != null) {
				// Trace back one frame (skipping this ctor) and start there.
				// Step back until a frame is located that's outside VcCommon.
				// If no such frame exists, capture nothing. Else capture everything.

				// Look back 1 frame, skipping all frames in this Module
				var i = 1;
				StackFrame frame;
				// Starts one frame above this constructor and steps outward while each frame's
				// declaring type belongs to the assembly named below. The loop stops at the first
				// frame from any other assembly, and i then indexes that frame.
				while ((frame = new StackFrame(i)) != null) {
					if (frame.GetMethod().DeclaringType.Assembly.GetName().Name != "vcCommon") {
						break;
					}

					//Can't be bothered to cache the Module name
					i++;
				}

				// The trace starts at the first outside frame, so logging-library frames are left
				// out.
				CallerStackTrace = frame == null ?
					"Unable to locate non-VcCommon stack root" :
					new StackTrace(i).ToString();
			}
		}

		/// <summary>
		/// Always uses the DebugCustom level and never attaches an exception, so no stack trace is
		/// captured.
		/// </summary>
		private LogRequest(string customDebugLevel, Caller caller, string message, string title = null) :
			this(LogLevel.DebugCustom, caller, message, title) {

			CustomDebugLevel = customDebugLevel;
		}

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Factory Methods

		public static LogRequest Info(Caller caller, string message, string title)
			=> new LogRequest(LogLevel.Info, caller, message, title);

		public static LogRequest Warn(Caller caller, string message, string title)
			=> new LogRequest(LogLevel.Warn, caller, message, title);

		public static LogRequest Error(Caller caller, string message, string title, Exception ex)
			=> new LogRequest(LogLevel.Error, caller, message, title, ex);

		public static LogRequest Debug(Caller caller, string message, string title)
			=> new LogRequest(LogLevel.Debug, caller, message, title);

		public static LogRequest DebugCustom(string customDebugLevel, Caller caller, string message, string title)
			=> new LogRequest(customDebugLevel, caller, message, title);
		
		public static LogRequest DebugError(Caller caller, string message, string title, Exception ex)
			=> new LogRequest(LogLevel.DebugError, caller, message, title, ex);

		/// <summary>
		/// Note the argument order: the title comes before the data. The message stays null and the
		/// object is kept in DataObject at Debug level.
		/// </summary>
		public static LogRequest DebugObject(Caller caller, string title, object data)
			=> new LogRequest(LogLevel.Debug, caller, null, title, null, data);
		

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Other Methods/Functions

		public override string ToString() {
			// Renders every populated field on its own line. The fallback log indents this text
			// when reporting a logger failure.
			var sb = new StringBuilder();

			sb.AppendLine($"{nameof(LogLevel)}: {Level}");
			if (CustomDebugLevel != null)
				sb.AppendLine("CustomDebugLevel: " + CustomDebugLevel);
			sb.AppendLine($"{nameof(Caller)}: {Caller}");
			sb.AppendLine("Title: " + Title);
			sb.AppendLine("Message: " + Message);
			// The exception is unrolled so inner exceptions appear as well.
			if (Exception != null)
				sb.AppendLine("Exception: " + Exception.Unroll());
			if (CallerStackTrace != null)
				sb.AppendLine("CallerStackTrace: " + CallerStackTrace);

			return sb.ToString();
		}

		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
