/*
 * Hosts a WebView2 engine inside a WPF control and turns dependency-property changes and method
 * calls into engine navigations. Building the engine starts asynchronous initialization. Until the
 * completion handler sets _loaded, every navigation is held in _queuedRequest, and only the latest
 * one is replayed. The NavigationStarting and NavigationCompleted handlers drive the CanGoBack,
 * CanGoForward, CanRefresh and CanStop flags and write the engine's Source back into Address, and
 * _navigating keeps that write-back from starting another navigation. Build, initialization and
 * navigation-time errors go through _handleError, which tears the engine down and then logs or
 * shows a dialog according to ErrorMessageMode.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Web.WebView2.Wpf;
using RENSAVIO.Common.Debugging;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;
using Microsoft.Web.WebView2.Core;
using RENSAVIO.Common.Util;
using RENSAVIO.Common.VueCentric;
using System.Diagnostics;

namespace EdgeBrowserCommon
{
	/// <summary>
	/// Interaction logic for EdgeBrowser.xaml
	/// </summary>
	public partial class EdgeBrowser :UserControl ,IDisposable
	{
		/// <summary>
		/// Setting Address from outside navigates through _handleAddressChanged. The control also
		/// writes Address itself during navigation events, and the callback ignores those writes.
		/// </summary>
		public static readonly DependencyProperty	AddressProperty = DependencyProperty.Register("Address", typeof(string), typeof(EdgeBrowser), new PropertyMetadata(null, _handleAddressChanged));
		public static readonly DependencyProperty	BrowserProperty = DependencyProperty.Register("Browser", typeof(IWebView2WPF), typeof(EdgeBrowser), new PropertyMetadata((PropertyChangedCallback)null));
		public static readonly DependencyProperty	CanGoBackProperty = DependencyProperty.Register("CanGoBack", typeof(bool), typeof(EdgeBrowser), new PropertyMetadata(false));
		public static readonly DependencyProperty	CanGoForwardProperty = DependencyProperty.Register("CanGoForward", typeof(bool), typeof(EdgeBrowser), new PropertyMetadata(false));
		public static readonly DependencyProperty	CanRefreshProperty = DependencyProperty.Register("CanRefresh", typeof(bool), typeof(EdgeBrowser), new PropertyMetadata(false));
		public static readonly DependencyProperty	CanStopProperty = DependencyProperty.Register("CanStop", typeof(bool), typeof(EdgeBrowser), new PropertyMetadata(false));
		/// <summary>
		/// Resolves to a fixed folder under the user's local application data. TrimEnd keeps a
		/// trailing backslash on the base path from doubling the separator.
		/// </summary>
		public static readonly string				DefaultUserDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).TrimEnd('\\') + "\\EHR_Edge_Browser_Data";
		/// <summary>
		/// Defaults to First, so only one dialog appears and later errors are only logged.
		/// </summary>
		public static readonly DependencyProperty	ErrorMessageModeProperty = DependencyProperty.Register("ErrorMessageMode", typeof(ErrorDisplay), typeof(EdgeBrowser), new PropertyMetadata(ErrorDisplay.First));
		public static readonly DependencyProperty	ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(EdgeBrowser), new PropertyMetadata((PropertyChangedCallback)null));
		/// <summary>
		/// Every change navigates to the new value as HTML text. The control never writes this
		/// property itself, so it needs no guard like the one on Address.
		/// </summary>
		public static readonly DependencyProperty	HtmlDocumentTextProperty = DependencyProperty.Register("HtmlDocumentText", typeof(string), typeof(EdgeBrowser), new PropertyMetadata(null, _handleHtmlDocumentTextChanged));
		public static readonly DependencyProperty	IsErrorProperty = DependencyProperty.Register("IsError", typeof(bool), typeof(EdgeBrowser), new PropertyMetadata(false));

		/// <summary>
		/// Uses the shared LogService instance and the default user data folder.
		/// </summary>
		public			EdgeBrowser()
			: this(LogService.Instance)
		{}

		/// <summary>
		/// When set, _buildBrowserControl calls this factory instead of creating a wrapper itself.
		/// </summary>
		private Func<IWebView2WPF> _getBrowserOverride = null;

		/// <summary>
		/// Static, so it is shared across all instances: once any control has shown its dialog in
		/// First mode, every later error in the process is only logged.
		/// </summary>
		protected static bool _firstErrorShown = false;
		/// <summary>
		/// False until engine initialization succeeds, and false again after any error. While it is
		/// false, _navigate stores the request instead of touching the engine.
		/// </summary>
		protected bool _loaded = false;
		protected NavigationRequest _queuedRequest;	//a request to be issued after _brows has loaded
		protected bool _reactingToStringNavigation = false;	//when this is true, don't update the Address string

		private IWebView2WPF _browser;
		/// <summary>
		/// True from NavigationStarting until NavigationCompleted. It lets _handleAddressChanged
		/// tell the control's own writes to Address apart from a caller's.
		/// </summary>
		private bool _navigating = false;

		protected string _userDataFolder = DefaultUserDataFolder;

		/// <summary>
		/// Shown in place of null or whitespace-only document text.
		/// </summary>
		public string		EmptyDocumentText {get;set;} = string.Empty;

		public			EdgeBrowser(ILogService logger, string userDataFolder = null)
		{
			_logger = logger;
			if (userDataFolder != null)
				_userDataFolder = userDataFolder;

			// Outside the EHR program context, addresses are used exactly as formatted, with no
			// parameterization.
			if (!ProgramContext.IsEhr)
				ParameterizerOverride = url => url;

			InitializeComponent();
			_buildBrowserControl();
		}

		public static EdgeBrowser MakeTest(ILogService logger, Func<IWebView2WPF> getBrowser)
		{
			return new EdgeBrowser(logger,getBrowser);
		}

		/// <summary>
		/// Test constructor: builds the engine through the given factory, keeps the default user
		/// data folder, and always skips parameterization.
		/// </summary>
		private			EdgeBrowser(ILogService logger, Func<IWebView2WPF> getBrowser)
		{
			ParameterizerOverride = url => url;
			_logger = logger;
			InitializeComponent();
			// Must be assigned before _buildBrowserControl runs, because that method reads it to
			// create the engine.
			_getBrowserOverride = getBrowser;
			_buildBrowserControl();
		}

		private ILogService _logger {get;set;}

		public			EdgeBrowser(string userDataFolder)
			:this(LogService.Instance,userDataFolder)
		{
		}

		public string		Address
		{
			get		{ return (string)GetValue(AddressProperty); }
			set		{ SetValue(AddressProperty, value); }
		}
		
		/// <summary>
		/// When set, this replaces all of _formatAddress, including the empty-address default of
		/// about:blank.
		/// </summary>
		public Func<string, string>	AddressFormatterOverride {get;set;}

		public IWebView2WPF	Browser
		{
			get		{ return (IWebView2WPF)GetValue(BrowserProperty); }
			protected set	{ SetValue(BrowserProperty, value); }
		}

		public bool			CanGoBack
		{
			get		{ return (bool)GetValue(CanGoBackProperty); }
			protected set	{ SetValue(CanGoBackProperty, value); }
		}

		public bool			CanGoForward
		{
			get		{ return (bool)GetValue(CanGoForwardProperty); }
			protected set	{ SetValue(CanGoForwardProperty, value); }
		}

		public bool			CanRefresh
		{
			get		{ return (bool)GetValue(CanRefreshProperty); }
			protected set	{ SetValue(CanRefreshProperty, value); }
		}

		public bool			CanStop
		{
			get		{ return (bool)GetValue(CanStopProperty); }
			protected set	{ SetValue(CanStopProperty, value); }
		}

		public string		ErrorMessage
		{
			get		{ return (string)GetValue(ErrorMessageProperty); }
			protected set	{ SetValue(ErrorMessageProperty, value); }
		}

		public enum ErrorDisplay
		{
			None
			,First
			,All
		}
		public ErrorDisplay	ErrorMessageMode
		{
			get		{ return (ErrorDisplay)GetValue(ErrorMessageModeProperty); }
			set		{ SetValue(ErrorMessageModeProperty,value); }
		}

		public string		HtmlDocumentText
		{
			get		{ return (string)GetValue(HtmlDocumentTextProperty); }
			set		{ SetValue(HtmlDocumentTextProperty,value); }
		}

		public bool			IsError
		{
			get		{ return (bool)GetValue(IsErrorProperty); }
			protected set	{ SetValue(IsErrorProperty,value); }
		}

		/// <summary>
		/// override the parameterizer function that formats the address string to perform navigation
		/// Use this method or set IsEhr = false in code to disable program-specific parameterization
		/// </summary>
		public Func<string,string>	ParameterizerOverride {get;set;}

		public string		UserDataFolderOverride
		{
			get		{ return _userDataFolder; }
			// Setting this rebuilds the engine immediately and carries the current page over to
			// the new engine.
			set		{ _userDataFolder = value; _rebuildBrowser(); }
		}

		public void			Dispose()
		{
			LogService.Info("Disposing Edge browser control");
			_disposeBrowser();
		}

		public async Task<string>	ExecuteScriptAsync(string script)
		{
			// With no engine (never built, or torn down after an error), this returns an empty
			// string instead of throwing.
			if (_browser == null)
				return "";
			return await _browser.ExecuteScriptAsync(script);
		}

		public void			GoBack()
		{
			// Checks the engine's own history rather than the CanGoBack property, which reads
			// false for the whole time a navigation is running.
			if (_browser == null || !_browser.CanGoBack)
				return;
			_browser.GoBack();
		}

		public void			GoForwards()
		{
			if (_browser == null || !_browser.CanGoForward)
				return;
			_browser.GoForward();
		}

		public void			Navigate(string url)
		{
			_navigate(url, NavigationType.URI);
		}

		public void			NavigateToString(string documentText)
		{
			_navigate(documentText,NavigationType.DocumentText);
		}

		public void			Refresh()
		{
			// Unlike GoBack, this uses the CanRefresh and CanStop properties kept by the
			// navigation handlers. So Refresh does nothing mid-navigation, and Stop does nothing
			// once the navigation has completed.
			if (_browser == null || !CanRefresh)
				return;
			_browser.Reload();
		}

		public void			Stop()
		{
			if (_browser == null || !CanStop)
				return;
			_browser.Stop();
		}

		protected static void _handleAddressChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			// Both navigation handlers write the engine's Source to Address while _navigating is
			// true, so this guard keeps those writes from starting a second navigation. Any other
			// set navigates.
			var shell = (EdgeBrowser)target;
			
			//don't act unless this property was set explicitly
			if (shell._navigating && (string)e.NewValue == shell._browser?.Source?.ToString())
				return;

			shell._navigate((string)e.NewValue, NavigationType.URI);
		}

		protected static void _handleHtmlDocumentTextChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			var shell = (EdgeBrowser)target;
			// A null or whitespace value still navigates; _navigate then shows EmptyDocumentText.
			shell._navigate((string)e.NewValue, NavigationType.DocumentText);
		}

		protected void		_browser_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
		{
			// On failure, _handleError disposes the engine and leaves _loaded false, so any queued
			// request stays queued.
			if (!e.IsSuccess)
			{
				_handleError("Failed to load Edge WebView2:\n"+e.InitializationException.Unroll(),e.InitializationException,"Failed to load browser");
				return;
			}

			_loaded = true;
			// Applied on every successful initialization, so these values win over any defaults:
			// dev tools only in a debug session, and password autosave always off.
			_browser.Settings.AreDevToolsEnabled = DebugUtil.IsDebugSession;
			_browser.Settings.IsPasswordAutosaveEnabled = false;
			// Attached on each successful initialization; _disconnectEvents removes them again
			// before the engine is disposed.
			_browser.NavigationStarting += _browser_NavigationStarting;
			_browser.NavigationCompleted += _browser_NavigationCompleted;
			_browser.ProcessFailed += _coreWebView2_ProcessFailed;

			if (_queuedRequest != null)
			{
				Task.Run(() => 
				{
					//sleeping here - by itself - allows the navigate to be queued after this function is done, so the caller
					//can display a "failure to load" message if appropiate before the new navigation is queued
					System.Threading.Thread.Sleep(5);
					// The replay marshals back to the UI thread, because a WebView2 engine may
					// only be used from the thread that owns it.
					Dispatcher.Invoke(() =>
					{
						var request = _queuedRequest;
						_queuedRequest = null;
						if (request != null)
							_navigate(request);
					});
				});
			}
		}

		protected void		_browser_NavigationCompleted(object sender, NavigationCompletedEventArgs e)
		{
			// Completion re-enables refresh, disables stop, and copies the engine's real history
			// flags back.
			CanRefresh = true;
			CanStop = false;
			CanGoBack = _browser.CanGoBack;
			CanGoForward = _browser.CanGoForward;

			if (!_reactingToStringNavigation)
				SetValue(AddressProperty,_browser.Source.ToString());	//Since Navigate/NavigateToString changes the Source (and triggers this event), make sure we update our address execpt in this specific case:

			// Address is written before _navigating is cleared, so _handleAddressChanged still
			// ignores that write. The string-navigation flag lasts only until this completion.
			_reactingToStringNavigation = false;
			_navigating = false;
		}

		protected void		_browser_NavigationStarting(object sender, NavigationStartingEventArgs e)
		{
			// All history and refresh flags go false while a page loads; only Stop is enabled.
			_navigating = true;
			CanRefresh = false;
			CanStop = true;
			CanGoBack = false;
			CanGoForward = false;

			// Navigations whose URI starts with "data:" are treated as document text, so Address
			// keeps its old value instead of showing the data URI. A null Uri counts as an
			// ordinary navigation.
			_reactingToStringNavigation = (e.Uri??"").StartsWith("data:");

			//URL calculated in this event is often a parameterized version of the address we gave it, Update our address to be the initial address we gave it:
			if (!_reactingToStringNavigation)
				SetValue(AddressProperty,_browser.Source.ToString());	//Since Navigate/NavigateToString changes the Source (and triggers this event), make sure we update our address execpt in this specific case:
		}

		/// <summary>
		/// build/rebuild the WebView2 control
		/// </summary>
		protected void		_buildBrowserControl()
		{
			try
			{
				// Any previous engine is detached and disposed first, so a rebuild never leaves
				// two engines calling into this control.
				_loaded = false;
				_disposeBrowser();

				var version = CoreWebView2Environment.GetAvailableBrowserVersionString();
				LogService.Debug($"Instantiating WebView2 control for Edge version '{version}'");

				IWebView2WPF browser = null;
				// The factory wins when set. Otherwise, a debug session gets the logging wrapper
				// that takes the logger.
				if (_getBrowserOverride != null)
					browser = _getBrowserOverride();
				else
					browser = (DebugUtil.IsDebugSession
						? new WebView2WrapperDebugLogging(_logger)
						: new WebView2Wrapper());

				// The user data folder has to be fixed in the creation properties before
				// EnsureCoreWebView2Async runs. That is why changing the folder needs a whole new
				// engine.
				browser.CreationProperties = new CoreWebView2CreationProperties
				{
					UserDataFolder = UserDataFolderOverride,
				};

				// Subscribed before initialization starts so that the completion event cannot be
				// missed.
				browser.CoreWebView2InitializationCompleted += _browser_CoreWebView2InitializationCompleted;

				//stretch browser to fit container
				browser.Control.VerticalAlignment = VerticalAlignment.Stretch;
				browser.Control.HorizontalAlignment = HorizontalAlignment.Stretch;

				_browser = browser;
				Browser = _browser;	// the CLR property has to be set so it raises a PropertyChanged event. See: https://learn.microsoft.com/en-us/dotnet/desktop/wpf/properties/custom-dependency-property

				// Not awaited: the call returns at once, and success or failure arrives through
				// the completion handler.
				_browser.EnsureCoreWebView2Async(null);
			}
			catch (WebView2RuntimeNotFoundException ex)
			{
				_handleError("Cannot use browser: WebView2 Runtime is not installed",ex,"Error embedding Edge browser");
			}
			catch (ArgumentException argEx) when (argEx.Message.Contains("The path is not of a legal form"))
			{
				// Only an ArgumentException whose message mentions an illegal path form gets this
				// DLL guidance. Every other ArgumentException falls through to the general handler
				// below.
				_handleError("Error loading browser.\n\nPlease ensure that your EHR run directory contains these files:\n\nMicrosoft.Web.WebView2.Core.dll\nMicrosoft.Web.WebView2.Wpf.dll",argEx,"Error building WebView2 control");
			}
			catch (Exception ex)
			{
				_handleError("Cannot display browser: "+ex.Message,ex,"Error building WebView2 control");
			}
		}

		protected string	_formatAddress(string address)
		{
			// offer caller chance to override address reinterpretation in specific cases
			// if you return your own parameterized address here, you also need to add "Protect:0"
			if (AddressFormatterOverride != null)
				return AddressFormatterOverride(address);

			if (string.IsNullOrEmpty(address))
				return "about:blank";

			// basic URL formatting changes
			if (!address.StartsWith(@"\\"))	//not a network address
			{
				if (address.Contains(@"\"))     // has back slashes
				{
					address = @"file:///" + address.Replace(@"\", "/");
				}
				else if (!address.Contains(":")) // nothing like a protocol   
					address = @"https://" + address;
			}

			return address;
		}

		/// <summary>
		/// Records the error, clears Browser, and tears the engine down before deciding how to
		/// report it.
		/// </summary>
		protected void		_handleError(string message, Exception ex, string title)
		{
			IsError = true;
			ErrorMessage = message;
			Browser = null;	//caller will want to check IsError first anyway, but this prevents binding errors in case they dont'
			// With _loaded false, later navigations are queued instead of reaching the discarded
			// engine.
			_loaded = false;
			_disposeBrowser();
			_browser = null;

			// The issue with browser error is that there can be a LOT of them,
			// when server isn't found or whatever, so if the ErrorMode setting is set to 
			// "only your first error" then we only show the first one
			switch (ErrorMessageMode)
			{
			case ErrorDisplay.None:
				LogService.Error(message,ex,title);
				break;
			// In First mode a dialog appears only once across all instances, because
			// _firstErrorShown is static. Every later error is only logged.
			case ErrorDisplay.First:
				if (_firstErrorShown)
					LogService.Error(message,ex,title);
				else
				{
					_firstErrorShown = true;    //used to prevent recursive error messages and countless dialogs
					MessageService.ErrorMessage(message,ex,title);
				}
				break;
			case ErrorDisplay.All:
				MessageService.ErrorMessage(message,ex,title);
				break;
			}
		}

		protected void		_navigate(string target, NavigationType type)
			=>_navigate(new NavigationRequest(target,type));

		protected void		_navigate(NavigationRequest request)
		{
			// Before initialization, only the newest request is kept; each call overwrites the one
			// queued before it.
			if (!_loaded)
			{
				_queuedRequest = request;
				return;
			}
			_queuedRequest = null;

			//need to actually clear the browsers's window source history if it's equal to about:blank, but NavigateToString("") doesn't work the same:
			if (request.Target.EqualsI("about:blank") && _browser.Source?.AbsoluteUri.EqualsI("about:blank") == true)
				_browser.NavigateToString(""); 
			else if (request.RequestType == NavigationType.DocumentText)
			{
				var text = request.Target;
				// Null or whitespace text shows EmptyDocumentText, which defaults to an empty
				// string.
				if (string.IsNullOrWhiteSpace(text))
					text = EmptyDocumentText;

				_browser.NavigateToString(text);
			}
			else
			{
				// The address is formatted, passed through _parameterize, and assigned to Source.
				// A string that is no URI is reported, and the engine stays for the next address.
				var address = request.Target;
				address = _formatAddress(address);
				address = _parameterize(address);
				try
				{
					_browser.Source = new Uri(address);
				}
				catch (UriFormatException ex)
				{
					MessageService.ErrorMessage("Cannot open address: " + address, ex, "Invalid address");
				}
			}
		}

		/// <summary>
		/// Applies ParameterizerOverride when one is set; otherwise the host's parameter replacement.
		/// </summary>
		protected string	_parameterize(string address)
			=> ParameterizerOverride != null ? ParameterizerOverride(address) : Context.Session.ReplaceParams(address);

		/// <summary>rebuild _browser with a new user data folder, then navigate to the old url and set the old html text
		/// </summary>
		protected void		_rebuildBrowser()
		{
			// Snapshots what the current engine shows into _queuedRequest, then rebuilds the
			// engine. The new engine's initialization handler replays the snapshot.
			Dispatcher.Invoke(async () =>
			{
				// An about:blank source is taken to mean the page came from document text, so its
				// markup is read back through script.
				if (_browser != null && _browser.Source?.AbsoluteUri == "about:blank")
				{
					var oldDocument = await _browser.ExecuteScriptAsync("document.documentElement.outerHTML").ConfigureAwait(false);
					// ExecuteScriptAsync returns a JSON string literal with its quotes. The Length
					// check guards the Substring that drops those quotes, and Unescape then
					// restores escaped characters. For example, a quoted result containing
					// <p>a\nb</p> becomes <p>a, a real newline, then b</p>.
					if (oldDocument.Length >1)
						oldDocument = System.Text.RegularExpressions.Regex.Unescape(oldDocument.Substring(1,oldDocument.Length -2));	//src: https://stackoverflow.com/a/7638216
				
					_queuedRequest = new(oldDocument,NavigationType.DocumentText);
				}
				else
				{
					// Any other source is queued to be reloaded as an address.
					_queuedRequest = new(_browser?.Source?.AbsoluteUri,NavigationType.URI);
				}

				// After ConfigureAwait(false) the code may no longer be on the UI thread, so the
				// build is marshalled back through the dispatcher.
				Dispatcher.Invoke(() => _buildBrowserControl());
			});
		}

		/// <summary>
		/// Shows a dialog for every engine process failure, whatever ErrorMessageMode says. The
		/// dialog lists the kind, the reason, the description, and each affected frame's name and
		/// source. Any exception while building or showing it is logged and dropped.
		/// </summary>
		private void		_coreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
		{
			try
			{
				MessageService.ErrorMessage($"Kind: {e.ProcessFailedKind}\nReason: {e.Reason}\nDescription: {e.ProcessDescription}\n\n{string.Join("\n",e.FrameInfosForFailedProcess.Select(x=>x.Name+": "+x.Source))}","Edge Browser - Process Failed");
			}
			catch (Exception ex)
			{
				LogService.Error(ex,"Error displaying Edge process failure message");
			}
		}

		/// <summary>
		/// Unhooks all four engine handlers; with no engine it does nothing.
		/// </summary>
		private void		_disconnectEvents()
		{
			if (_browser == null)
				return;
			_browser.NavigationStarting -= _browser_NavigationStarting;
			_browser.NavigationCompleted -= _browser_NavigationCompleted;
			_browser.CoreWebView2InitializationCompleted -= _browser_CoreWebView2InitializationCompleted;
			_browser.ProcessFailed -= _coreWebView2_ProcessFailed;
		}

		private void		_disposeBrowser()
		{
			// Handlers come off before disposal, so the old engine no longer reaches this
			// control's handlers.
			_disconnectEvents();
			if (_browser != null)
				_browser.TryDispose(otherThread:true);
		}
	}
}
