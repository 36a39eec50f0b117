/*
 * Wraps one asynchronous state refresh for a patient so the caller can cancel it. RequestFor
 * starts the call and keeps its handle; Cancel stops a pending call and marks the object so a late
 * success is ignored; success clears the handle and forwards the result unless canceled.
 */
using System;
using NorroTec.Repository;
using RENSAVIO.Common.Service.Message;

namespace NorroTec.Model
{
	/// <summary>
	/// Constructs a request that allows a lookup in progress to be cancelled if the StateRefresh call hasn't completed by the time Cancel is called.
	/// </summary>
	public class StateRefreshRequest
	{
		private bool _canceled;
		private Action<string> _completedHandler;
		private int _requestHandle;

		private StateRefreshRequest(Action<string> completedHandler)
		{
            _completedHandler = completedHandler;
		}

        public static StateRefreshRequest RequestFor(string dfn, Action<string> completedHandler)
		{
			var obj = new StateRefreshRequest(completedHandler);

			var handle = ImmunizationRepo.RequestStateRefreshAsync(dfn, obj._successHandler, obj._errorHandler);
			obj._requestHandle = handle;

			return obj;
		}

		public void Cancel()
		{
			// A zero handle means no call is pending, so only the flag is set.
			if (_requestHandle != 0) {
				ImmunizationRepo.CancelStateRefreshRequest(_requestHandle);
                _requestHandle = 0;
			}

            _canceled = true;
		}

		/// <summary>
		/// An error ends the request like a reply: the caller gets the error text unless it canceled.
		/// </summary>
		private void _errorHandler(int handle, int errorCode, string errorMessage)
		{
			// The caller hears of the failure as of any other reply, so it ends its wait.
			_requestHandle = 0;
			if (!_canceled)
				_completedHandler.Invoke($"Error refreshing state forecast: ({errorCode}) {errorMessage}");
		}

		private void _successHandler(string result)
		{
			_requestHandle = 0;

			if (_canceled)
				return; // Don't do anything.  This request was cancelled.

			this._completedHandler.Invoke(result);
		}
	}
}
