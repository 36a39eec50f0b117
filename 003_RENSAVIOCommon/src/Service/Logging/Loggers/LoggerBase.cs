/*
 * Common base for the loggers. Log writes only when the logger is neither paused nor terminated.
 * Subclasses supply Write, the output description and the opening of their output. Changing the
 * pause state writes a marker entry straight through Write. Title and caller helpers give every
 * logger the same header format.
 */
using System;
using System.Diagnostics;
using RENSAVIO.Common.Extensions;

namespace RENSAVIO.Common.Service.Logging.Loggers {

	[DebuggerDisplay("{OutputsTo} - Paused: {PauseLogging}")]
	public abstract class LoggerBase : ILogger {

		// ----------------------------------------------------------------------------------------
		#region Members/Properties

		protected readonly string NL = Environment.NewLine;

		private bool _pauseLogging;
		public bool PauseLogging {
			// Termination counts as paused permanently; only subclasses set the terminate flag.
			get => _pauseLogging || _terminateLogging;
			set {
				// Writes the marker before the flag changes, calling Write directly so the marker
				// skips Log's pause check. A terminated logger writes no marker.
				if (value) {
					if(!_terminateLogging)
						Write(LogRequest.Debug(Caller.MyCaller(), $"Pausing Logging: {DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}", "Logging Paused"));
				} else {
					if(!_terminateLogging)
						Write(LogRequest.Debug(Caller.MyCaller(), $"Resuming Logging: {DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}", "Logging Resumed"));
				}
				_pauseLogging = value;
			}
		}

		protected bool			_terminateLogging = false;
		public abstract string	OutputsTo		{ get; }
		public abstract bool	CanOpenOutput	{ get; }
		public abstract string	Description		{ get; }
		protected string TimeStamp => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
		#endregion
		// ----------------------------------------------------------------------------------------
		#region Logging

		public void Log(LogRequest request) {
			// The only pause check on the public path; subclasses that call Write themselves must
			// check again if they need to.
			if (!PauseLogging)
				Write(request);
		}

		protected abstract void Write(LogRequest request);

		protected string _getExceptionText(Exception ex) {
			if (ex == null)
				return string.Empty;

			return ex.Unroll().Trim();
		}

		protected Caller GetCaller() {
			// Starts two frames up, which skips this method and its direct caller.
			var i = 2;
			StackFrame frame;

			bool MethodIsInternalToLogging;
			do {
				frame = new StackFrame(i++);
				// Steps outward past frames whose declaring type derives from LoggerBase or
				// implements IMessageService.
				MethodIsInternalToLogging =
					typeof(LoggerBase).IsAssignableFrom(frame.GetMethod().DeclaringType) ||
					typeof(Message.IMessageService).IsAssignableFrom(frame.GetMethod().DeclaringType);
			} while (MethodIsInternalToLogging);

			// Returns the first frame outside the logging and message types.
			return new Caller(frame);
		}

		protected string GetTitle(LogRequest request) => GetTitle(request.Caller, request.Title);
		/// <summary>
		/// A null title becomes the caller's string form. Otherwise surrounding newlines, spaces,
		/// tabs and dashes are trimmed, so "-- Saved --\n" becomes "Saved".
		/// </summary>
		protected string GetTitle(Caller caller, string title) =>
			title == null ? caller :
				title.Trim('\n', '\r', ' ', '\t', '-');

		#endregion
		// ----------------------------------------------------------------------------------------
		#region  Virtuals
		
		public abstract void OpenOutput();

		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
