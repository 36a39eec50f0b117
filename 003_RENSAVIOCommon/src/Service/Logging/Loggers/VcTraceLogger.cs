/*
 * Sends log requests to the host application's trace log through the Session trace calls. Each
 * request opens a trace entry and adds the title, the message, the exception, the caller stack
 * trace and the object data. It then ends the entry using the value returned when the entry was
 * opened. Writing needs the UI sync context, which is set up on first use from the UI thread; a
 * request made before that from another thread is dropped. When the host shuts down, or a trace
 * call fails with a COM, access or disposal error, the logger removes itself from the service.
 */
using System;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Threading;
using RENSAVIO.Common.Util;
using static RENSAVIO.Common.VueCentric.Context;
using RENSAVIO.Common.VueCentric.Events;

namespace RENSAVIO.Common.Service.Logging.Loggers {

	[TypeDescription("Outputs messages to the EHR trace log.")]
	[RENSAVIO.Common.Util.SingleInstance]
	public class VcTraceLogger : LoggerBase, IDisposable {
		
		// ----------------------------------------------------------------------------------------
		#region Construction

		public VcTraceLogger() {
			// Subscribing in the constructor means every instance reacts to the host's shutdown
			// event.
			EventManager.EhrShutdownInProcess += _eventManager_EhrShutdownInProcess;
		}

		/// <summary>
		/// Logs the notice first while still registered, then removes every VcTraceLogger from the
		/// service.
		/// </summary>
		private void _eventManager_EhrShutdownInProcess() {
			EventManager.EhrShutdownInProcess -= _eventManager_EhrShutdownInProcess;
			LogService.Info("VcTraceLogger detected EHR is closing. VcCommon trace events end here to protect shutdown integrity.");
			LogService.RemoveLoggers<VcTraceLogger>();
		}
		#endregion
		// ----------------------------------------------------------------------------------------
		#region Overrides/Implements

		public override string	OutputsTo		=> "EHR Trace Log";
		public override bool	CanOpenOutput	=> false;
		public override string	Description		=> "Logs messages to the EHR trace log.";

		public void Dispose() {
			// Setting terminate makes PauseLogging stay true, so later requests to this instance
			// are ignored.
			_terminateLogging = true;
			EventManager.EhrShutdownInProcess -= _eventManager_EhrShutdownInProcess;
		}

		public override void OpenOutput() {}

		protected override void Write(LogRequest request) {
			// Checked again because Write can be reached without Log's pause check.
			if (PauseLogging)
				return;

			try {
				// The context can be set up only from the UI thread; on any other thread the
				// request is dropped with a console note.
				if (!UiSyncContext.IsInitialized) {
					if (UiSyncContext.IsUiAccess)
						UiSyncContext.Initialize();
					else {
						Console.WriteLine("Unable to write LogRequest to VcTraceLogger - UiSyncContext has not been initialized.");
						return;
					}
				}

				var title = GetTitle(request);
				// A custom debug level shows its own name; every other level shows the enum name.
				var level = request.Level == LogLevel.DebugCustom ? request.CustomDebugLevel : request.Level.ToString();

				// The value returned here is passed to every TraceAdd and to TraceEnd for this
				// entry. The caller's name is used, falling back to its string form.
				var beg = Session.TraceBegin(level, request.Caller.Name ?? request.Caller);
				Session.TraceAdd(beg, title, true);
				Session.TraceAdd(beg, request.Message);

				if(request.Exception != null) {
					Session.TraceAdd(beg, request.Exception.Unroll());
				}

				if (!String.IsNullOrEmpty(request.CallerStackTrace)) {
					Session.TraceAdd(beg, "\nCaller StackTrace: ");
					Session.TraceAdd(beg, request.CallerStackTrace);
				}
				if (request.DataString != null) {
					Session.TraceAdd(beg, "\nObject Data:");
					Session.TraceAdd(beg, request.DataString);
				}

				Session.TraceEnd(beg);
			} catch(AccessViolationException ex) {
				_destroyLogger(ex);
			} catch(System.Runtime.InteropServices.InvalidComObjectException ex) {
				_destroyLogger(ex);
			} catch(System.Runtime.InteropServices.COMException ex) {
				_destroyLogger(ex);
			} catch(ObjectDisposedException ex) {
				_destroyLogger(ex);
			}
		}

		/// <summary>
		/// The terminate flag is set and the logger removed before the error is logged through the
		/// service, so the error is not routed back to this logger.
		/// </summary>
		private void _destroyLogger(Exception ex) {
			_terminateLogging = true;
			EventManager.EhrShutdownInProcess -= _eventManager_EhrShutdownInProcess;
			LogService.RemoveLoggers<VcTraceLogger>();
			LogService.Error("Error using VcTraceLogger - VueCentric Session is not usable", ex);
		}
		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
