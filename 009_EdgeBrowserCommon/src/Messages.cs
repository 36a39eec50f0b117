/*
 * Defines engine-independent event data and the navigation request type that EdgeBrowser queues.
 * Each event args class can be built either from the matching WebView2 event args, copying their
 * values, or from plain values. The plain-value form lets the browser wrapper be driven without a
 * live engine.
 */
using System;
using Microsoft.Web.WebView2.Core;
using static System.Collections.Specialized.BitVector32;

namespace EdgeBrowserCommon
{
	public class NavigationCompletedEventArgs :EventArgs
	{
		/// <summary>
		/// The defaults describe a successful navigation with HTTP status 200, navigation id 0 and
		/// an Unknown web error status.
		/// </summary>
		public NavigationCompletedEventArgs(int httpStatusCode = 200, bool isSuccess = true, ulong navigationId = 0, CoreWebView2WebErrorStatus webErrorStatus = CoreWebView2WebErrorStatus.Unknown)
		{
			HttpStatusCode = httpStatusCode;
			IsSuccess = isSuccess;
			NavigationId = navigationId;
			WebErrorStatus = webErrorStatus;
		}

		public NavigationCompletedEventArgs(Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
		{
			NavigationId = e.NavigationId;
			HttpStatusCode = e.HttpStatusCode;
			WebErrorStatus = e.WebErrorStatus;
			IsSuccess = e.IsSuccess;
		}

		public int	HttpStatusCode		{get;}
		public bool	IsSuccess			{get;}
		public ulong NavigationId		{get;}
		public CoreWebView2WebErrorStatus	WebErrorStatus	{get;}
	}

	/// <summary>specify a navigation request type explicity, so target addresses can start with any string without confusing the interpreter
	/// </summary>
	public class NavigationRequest
	{
		/// <summary>
		/// Both properties are settable, and EdgeBrowser holds the same instance in _queuedRequest
		/// until the engine is ready. Changing a request after it is queued therefore changes what
		/// gets replayed.
		/// </summary>
		public NavigationType RequestType { get; set; }
		public string Target { get; set; }

		public						NavigationRequest(string target, NavigationType requestType)
		{ 
			Target = target;
			RequestType = requestType;
		}
	}

	public class NavigationStartingEventArgs : EventArgs
	{
		/// <summary>
		/// Cancel and AdditionalAllowedFrameAncestors write through to the wrapped engine args when
		/// there are any, so a handler that sets Cancel cancels the real navigation. When built
		/// from plain values, only the local field changes.
		/// </summary>
		public string	AdditionalAllowedFrameAncestors { get => _additionalAllowedFrameAncestors; set { _additionalAllowedFrameAncestors = value; if (_e != null) _e.AdditionalAllowedFrameAncestors = value; } }
		public bool		Cancel { get => _cancel ; set { _cancel = value; if (_e != null) _e.Cancel = value; } }
		public bool		IsRedirected { get; }
		public bool		IsUserInitiated { get; }
		public ulong	NavigationId { get; }
		public string	Uri { get; }

		private string	_additionalAllowedFrameAncestors;
		private bool	_cancel;
		/// <summary>
		/// Null when built from plain values; it is kept only to forward the two settable
		/// properties.
		/// </summary>
		private CoreWebView2NavigationStartingEventArgs _e;

		public					NavigationStartingEventArgs(CoreWebView2NavigationStartingEventArgs e)
		{
			NavigationId = e.NavigationId;
			Uri = e.Uri;
			IsRedirected = e.IsRedirected;
			_additionalAllowedFrameAncestors = e.AdditionalAllowedFrameAncestors;
			_cancel = e.Cancel;
			IsUserInitiated = e.IsUserInitiated;
			_e = e;
		}

		public					NavigationStartingEventArgs(string additionalAllowedFrameAncestors = "", bool cancel = false, bool isRedirected = false, bool isUserInitiated = false, ulong navigationId = 0, string uri = "")
		{
			_additionalAllowedFrameAncestors = additionalAllowedFrameAncestors;
			_cancel = cancel;
			IsRedirected = isRedirected;
			IsUserInitiated = isUserInitiated;
			NavigationId = navigationId;
			Uri = uri;
		}
	}
}
