/*
 * Wraps one logger for display and control in the UI. Reads of type, output, pause state and
 * description come straight from the wrapped logger. The open-output command is enabled only when
 * the logger reports it can open its output. Removal asks the service to drop this exact instance,
 * and pausing writes through to the logger before raising a change notice.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using RENSAVIO.Common.UI;

namespace RENSAVIO.Common.Service.Logging {

	public class LoggerInfoViewModel : ViewModelBase {

		private readonly ILogger	_logger;
		private string				_description;

		// ----------------------------------------------------------------------------------------
		#region Constructor(s)

		public LoggerInfoViewModel(ILogger logger)
			=> _logger = logger;

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Commands

		public ICommand OpenOutputCommand =>
			GetCommand(
				"OpenOutputCommand",
				() => _logger.OpenOutput(),
				() => CanOpenOutput);

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Public Properties

		public Type LoggerType => _logger.GetType();

		public bool Paused {
			get => _logger.PauseLogging;
			set {
				_logger.PauseLogging = value;
				// Raised after the logger is updated so bound views re-read the logger's actual
				// state.
				NotifyPropertyChanged(nameof(Paused));
			}
		}

		public string OutputsTo => _logger.OutputsTo;

		public bool CanOpenOutput => _logger.CanOpenOutput;

		/// <summary>
		/// Built once on first read and cached, so later changes to the logger's output or
		/// description are not reflected.
		/// </summary>
		public string Description => _description ?? (_description = $"Output: {_logger.OutputsTo}\n\n{_logger.Description}");

		#endregion
		// ----------------------------------------------------------------------------------------
		#region Methods

		public void RemoveFromLoggerService() {
			LogService.Debug(Caller.MyCaller(), $"Removing logger {_logger.GetType().Name} from service.", "Removing Logger");
			// Matches by reference, so only this instance is removed and other loggers of the same
			// type stay registered.
			LogService.RemoveLoggers(x => x == _logger);
		}

		#endregion
		// ----------------------------------------------------------------------------------------
	}
}
