/*
 * Puts the WPF WebView2 control behind the IWebView2WPF interface, so callers get one surface
 * whether they want plain forwarding or full call logging. WebView2Wrapper owns the control and
 * forwards most members straight to it. It rewraps the navigation events into this library's
 * argument types. Settings written before the browser engine exists go into a detached object and
 * are copied onto the engine's live settings once initialization completes.
 * WebView2WrapperDebugLogging owns a WebView2Wrapper, puts its own handlers between that wrapper's
 * events and its subscribers, and logs every property read or write, method call, handler add or
 * remove, and event raise before passing it on. Callers start the engine with
 * EnsureCoreWebView2Async or by setting Source, rely on engine state only after
 * CoreWebView2InitializationCompleted, and call Dispose once at the end.
 */
namespace EdgeBrowserCommon
{
    using System;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using Microsoft.Web.WebView2.Core;
    using Microsoft.Web.WebView2.Wpf;
    using Color = System.Drawing.Color;
    using Brush = System.Windows.Media.Brush;

#region public IWebView2WPF WebView2Wrapper class

    /// <summary>
    /// Wraps the Microsoft WebView2 control to provide a level of abstraction and hide implementation details.
    /// </summary>
    public class WebView2Wrapper : IWebView2WPF, IDisposable
    {
        /// <summary>
        /// The one control this wrapper owns for its whole lifetime. It is created in the
        /// constructor, exposed through Control so the host can place it in the visual tree, and
        /// disposed in Dispose.
        /// </summary>
        private WebView2 _instance;
        /// <summary>
        /// Wraps the engine's live settings object. It is assigned only inside
        /// _applyTemporarySettings, so it stays null until initialization has completed.
        /// </summary>
        private IWebView2Settings _settings = null;
        /// <summary>
        /// A detached settings object that collects values written before the engine exists. The
        /// Settings getter creates it lazily, and _applyTemporarySettings copies it and then sets
        /// it back to null.
        /// </summary>
        private IWebView2Settings _settingsTemp = null;

        /// <summary>
        /// Events that exist on the control itself are hooked here, at construction, so none are
        /// missed. ProcessFailed lives on CoreWebView2, which is null until initialization, so it
        /// is hooked later in _instance_CoreWebView2InitializationCompleted.
        /// </summary>
        public WebView2Wrapper()
            : base()
        {
            this._instance = new WebView2();
            // This handler must run before the public CoreWebView2InitializationCompleted
            // subscribers. Those subscribers are raised from inside it, after the pending settings
            // have been applied.
            this._instance.CoreWebView2InitializationCompleted += this._instance_CoreWebView2InitializationCompleted;
            // Navigation events go through private handlers because their arguments are converted.
            // The other events pass subscriptions straight through to the control.
            this._instance.NavigationStarting += this._handleNavigationStarting;
            this._instance.NavigationCompleted += this._handleNavigationCompleted;
        }

#region IWebView2WPF events
        /// <summary>
        /// Fires when the ContentLoading event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2ContentLoadingEventArgs> ContentLoading
        {
            // The subscriber is attached directly to the control. The sender it receives is
            // therefore the WebView2 control, not this wrapper, and no list kept here needs
            // clearing on dispose.
            add { this._instance.ContentLoading += value; }
            remove { this._instance.ContentLoading -= value; }
        }

        /// <summary>
        /// Fires when the CoreWebView2InitializationCompleted event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

        /// <summary>
        /// Builds a new NavigationStartingEventArgs from the core arguments and re-raises it with
        /// the original sender. The new arguments are built even when nobody is subscribed.
        /// </summary>
        private void _handleNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            NavigationStartingEventArgs x = new NavigationStartingEventArgs(e);
            NavigationStarting?.Invoke(sender, x);
        }
        /// <summary>
        /// Same conversion as the starting handler, using NavigationCompletedEventArgs built from
        /// the core completion arguments.
        /// </summary>
        private void _handleNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            NavigationCompletedEventArgs x = new NavigationCompletedEventArgs(e);
            NavigationCompleted?.Invoke(sender, x);
        }
        /// <summary>
        /// Fires when the NavigationCompleted event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<NavigationCompletedEventArgs> NavigationCompleted;

        /// <summary>
        /// Fires when the NavigationStarting event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<NavigationStartingEventArgs> NavigationStarting;

        /// <summary>
        /// Fires when the ProcessFailed event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2ProcessFailedEventArgs> ProcessFailed;

        /// <summary>
        /// Fires when the SourceChanged event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2SourceChangedEventArgs> SourceChanged
        {
            // Passes the subscriber straight to the control's SourceChanged, so the handler sees
            // the control as sender.
            add { this._instance.SourceChanged += value; }
            remove { this._instance.SourceChanged -= value; }
        }

        /// <summary>
        /// Fires when the WebMessageReceived event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived
        {
            // Passes the subscriber straight to the control. Messages posted from page script
            // arrive through this event unchanged.
            add { this._instance.WebMessageReceived += value; }
            remove { this._instance.WebMessageReceived -= value; }
        }

        /// <summary>
        /// Fires when the ZoomFactorChanged event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<EventArgs> ZoomFactorChanged
        {
            add { this._instance.ZoomFactorChanged += value; }
            remove { this._instance.ZoomFactorChanged -= value; }
        }

#endregion

#region public IWebView2WPF members

        /// <summary>
        /// Gets or sets the value of the AllowExternalDrop property for the WebView2.
        /// </summary>
        public bool AllowExternalDrop
        {
            get
            {
                return this._instance.AllowExternalDrop;
            }
            set
            {
                this._instance.AllowExternalDrop = value;
            }
        }

        /// <summary>
        /// Gets the value of the CanGoBack property for the WebView2.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                return this._instance.CanGoBack;
            }
        }

        /// <summary>
        /// Gets the value of the CanGoForward property for the WebView2.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                return this._instance.CanGoForward;
            }
        }

        /// <summary>
        /// Gets the value of the ContextMenu property for the WebView2.
        /// </summary>
        public ContextMenu ContextMenu
        {
            get
            {
                return this._instance.ContextMenu;
            }
        }

        /// <summary>
        /// Gets the HWND host window for the WebView2 instance.
        /// This is the WPF control that hosts the browser.
        /// </summary>
        public HwndHost Control
        {
            // Returns the control itself, typed as its HwndHost base. The host adds this object to
            // its layout, and it is the same instance that every other member forwards to.
            get { return this._instance; }
        }

        /// <summary>
        /// Gets or sets the value of the WebView2.CreationProperties property. Useful for setting the root CoreWebView2ControllerOptions.
        /// </summary>
        public CoreWebView2CreationProperties CreationProperties
        {
            get
            {
                // WebView2 reads CreationProperties when it creates the engine implicitly. Values
                // set after the engine exists do not change it.
                return this._instance.CreationProperties;
            }
            set
            {
                this._instance.CreationProperties = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the DefaultBackgroundColor property for the WebView2.
        /// </summary>
        public Color DefaultBackgroundColor
        {
            get
            {
                // Color here is System.Drawing.Color, through the alias at the top of the
                // namespace, because WebView2 exposes its colors in that type rather than the WPF
                // media color.
                return this._instance.DefaultBackgroundColor;
            }
            set
            {
                this._instance.DefaultBackgroundColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the DesignModeForegroundColor property for the WebView2.
        /// </summary>
        public Color DesignModeForegroundColor
        {
            get
            {
                return this._instance.DesignModeForegroundColor;
            }
            set
            {
                this._instance.DesignModeForegroundColor = value;
            }
        }

        /// <summary>
        /// Gets the value of the Effect property for the WebView2.
        /// </summary>
        public Effect Effect
        {
            get
            {
                return this._instance.Effect;
            }
        }

        /// <summary>
        /// Gets the value of the FocusVisualStyle property for the WebView2.
        /// </summary>
        public Style FocusVisualStyle
        {
            get
            {
                return this._instance.FocusVisualStyle;
            }
        }

        /// <summary>
        /// Gets the value of the InputScope property for the WebView2.
        /// </summary>
        public InputScope InputScope
        {
            get
            {
                return this._instance.InputScope;
            }
        }

        /// <summary>
        /// Gets the value of the Opacity property for the WebView2.
        /// </summary>
        public double Opacity
        {
            get
            {
                return this._instance.Opacity;
            }
        }

        /// <summary>
        /// Gets the value of the OpacityMask property for the WebView2.
        /// </summary>
        public Brush OpacityMask
        {
            get
            {
                // Brush resolves to System.Windows.Media.Brush through the alias, which keeps it
                // apart from System.Drawing.Brush.
                return this._instance.OpacityMask;
            }
        }

        /// <summary>
        /// Gets the value of the CoreWebView2.Settings property from the WebView2.
        /// </summary>
        public IWebView2Settings Settings
        {
            get
            {
                // Chooses the settings object in three steps. Once initialization has applied
                // pending values, _settings wraps the live engine settings. Before that, an
                // existing pending object is returned. Otherwise a new one is created and kept.
                // Example: reading Settings twice before initialization returns the same pending
                // object both times, so both writes land in it. After initialization,
                // _settingsTemp is null and _settings is returned.
                return this._settings ?? this._settingsTemp ?? (this._settingsTemp = new CoreWebView2SettingsPOCO());
            }
        }

        /// <summary>
        /// Gets or sets the value of the Source property for the WebView2.
        /// </summary>
        public Uri Source
        {
            get
            {
                return this._instance.Source;
            }
            set
            {
                // Setting Source before the engine exists makes WebView2 start initialization
                // implicitly. That run uses CreationProperties and ends in the same
                // initialization-completed handler.
                this._instance.Source = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the ZoomFactor property for the WebView2.
        /// </summary>
        public double ZoomFactor
        {
            get
            {
                return this._instance.ZoomFactor;
            }
            set
            {
                // A change of zoom is reported through ZoomFactorChanged, which is forwarded
                // above.
                this._instance.ZoomFactor = value;
            }
        }

#endregion

#region public members

        /// <summary>
        /// Disposes the current instance.
        /// </summary>
        public void Dispose()
        {
            // The ProcessFailed relay was attached to CoreWebView2, so it can only be detached
            // when the engine was created. Otherwise there is nothing to remove.
            if (this._instance.CoreWebView2 != null)
            {
                this._instance.CoreWebView2.ProcessFailed -= this._coreWebView2_ProcessFailed;
            }

            if (this._instance != null)
            {
                // Detaches the navigation relays so the control holds no references back into this
                // wrapper.
                this._instance.NavigationStarting -= this._handleNavigationStarting;
                this._instance.NavigationCompleted -= this._handleNavigationCompleted;
            }

            // Disposing the control ends the browser engine. No member of this wrapper should be
            // used after this point.
            this._instance.Dispose();

            // Dropping the field-like event's subscribers releases any object that subscribed to
            // ProcessFailed.
            this.ProcessFailed = null;
        }

        /// <summary>
        /// Calls WebView2.EnsureCoreWebView2Async(CoreWebView2Environment environment = null, CoreWebView2ControllerOptions controllerOptions = null)
        /// </summary>
        /// <param name="environment">The environment to use.</param>
        /// <param name="controllerOptions">The controller options to use.</param>
        /// <returns>A task reference</returns>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null, CoreWebView2ControllerOptions controllerOptions = null)
        {
            // With both arguments null, WebView2 uses CreationProperties if set, or its defaults.
            // When the engine is ready, _instance_CoreWebView2InitializationCompleted runs and
            // applies the pending settings.
            return this._instance.EnsureCoreWebView2Async(environment, controllerOptions);
        }

        /// <summary>
        /// Calls WebView2.ExecuteScriptAsync(string javaScript)
        /// </summary>
        /// <param name="javaScript">The script to execute.</param>
        /// <returns>A task reference</returns>
        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            // The engine must be initialized. The returned string is the script's result encoded
            // as JSON.
            return this._instance.ExecuteScriptAsync(javaScript);
        }

        /// <summary>
        /// Calls WebView2.GoBack()
        /// </summary>
        public void GoBack()
        {
            // CanGoBack reports whether there is an earlier history entry to return to.
            this._instance.GoBack();
        }

        /// <summary>
        /// Calls WebView2.GoForward()
        /// </summary>
        public void GoForward()
        {
            // CanGoForward reports whether there is a later history entry.
            this._instance.GoForward();
        }

        /// <summary>
        /// Calls WebView2.NavigateToString(string htmlContent)
        /// </summary>
        public void NavigateToString(string htmlContent)
        {
            // The HTML is loaded as a document, and the navigation events still fire for it.
            this._instance.NavigateToString(htmlContent);
        }

        /// <summary>
        /// Calls WebView2.Reload()
        /// </summary>
        public void Reload()
        {
            this._instance.Reload();
        }

        /// <summary>
        /// Calls WebView2.Stop()
        /// </summary>
        public void Stop()
        {
            this._instance.Stop();
        }

#endregion

#region private members

        /// <summary>
        /// Precondition: CoreWebView2 is not null. The only caller is the initialization handler.
        /// Each pending value is copied onto the live engine settings, then a wrapper around those
        /// live settings replaces the pending object. With no pending object, the live settings
        /// are wrapped directly.
        /// </summary>
        private void _applyTemporarySettings()
        {
            if (this._settingsTemp != null)
            {
                // tmp refers to the engine's live settings, so each assignment below takes effect
                // on the browser directly.
                CoreWebView2Settings tmp = this._instance.CoreWebView2.Settings;
                tmp.AreBrowserAcceleratorKeysEnabled = this._settingsTemp.AreBrowserAcceleratorKeysEnabled;
                tmp.AreDefaultContextMenusEnabled = this._settingsTemp.AreDefaultContextMenusEnabled;
                tmp.AreDevToolsEnabled = this._settingsTemp.AreDevToolsEnabled;
                tmp.AreDefaultScriptDialogsEnabled = this._settingsTemp.AreDefaultScriptDialogsEnabled;
                tmp.AreHostObjectsAllowed = this._settingsTemp.AreHostObjectsAllowed;
                tmp.IsBuiltInErrorPageEnabled = this._settingsTemp.IsBuiltInErrorPageEnabled;
                tmp.IsGeneralAutofillEnabled = this._settingsTemp.IsGeneralAutofillEnabled;
                tmp.IsPasswordAutosaveEnabled = this._settingsTemp.IsPasswordAutosaveEnabled;
                tmp.IsPinchZoomEnabled = this._settingsTemp.IsPinchZoomEnabled;
                tmp.IsScriptEnabled = this._settingsTemp.IsScriptEnabled;
                tmp.IsStatusBarEnabled = this._settingsTemp.IsStatusBarEnabled;
                tmp.IsPasswordAutosaveEnabled = this._settingsTemp.IsPasswordAutosaveEnabled;
                tmp.IsPinchZoomEnabled = this._settingsTemp.IsPinchZoomEnabled;
                tmp.IsSwipeNavigationEnabled = this._settingsTemp.IsSwipeNavigationEnabled;
                tmp.IsWebMessageEnabled = this._settingsTemp.IsWebMessageEnabled;
                tmp.IsZoomControlEnabled = this._settingsTemp.IsZoomControlEnabled;
                // HiddenPdfToolbarItems is a flags value and is copied as a whole. Every hidden
                // toolbar item set in the pending object carries over at once.
                tmp.HiddenPdfToolbarItems = this._settingsTemp.HiddenPdfToolbarItems;

                // A null or empty pending user agent leaves the engine's own user agent in place.
                // Only a non-empty string replaces it.
                if (!string.IsNullOrEmpty(this._settingsTemp.UserAgent))
                    tmp.UserAgent = this._settingsTemp.UserAgent;

                // From here on, Settings returns this wrapper, so reads and writes reach the live
                // engine settings instead of a detached copy.
                this._settings = new CoreWebView2SettingsWrapper(tmp);
                // Clearing the pending object keeps Settings from falling back to it, and keeps a
                // later call from copying stale values again.
                this._settingsTemp = null;
            }
            else
                this._settings = new CoreWebView2SettingsWrapper(this._instance.CoreWebView2.Settings);
        }

        /// <summary>
        /// Subscribed on CoreWebView2, so the sender passed on is the engine object rather than the
        /// WPF control.
        /// </summary>
        private void _coreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            this.ProcessFailed?.Invoke(sender, e);
        }

        /// <summary>
        /// The order matters. The failure relay is hooked first, then pending settings are applied,
        /// then the minimum size is reset, and only then are public subscribers raised. Subscribers
        /// therefore already see live settings through Settings.
        /// </summary>
        private void _instance_CoreWebView2InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            // A failed initialization leaves CoreWebView2 null; subscribers still hear of it.
            if (e.IsSuccess)
            {
                this._instance.CoreWebView2.ProcessFailed += this._coreWebView2_ProcessFailed;
                this._applyTemporarySettings();
            }

            // The chained assignment sets MinWidth to 0 and then MinHeight to that same 0, so
            // layout may shrink the control down to nothing.
            this._instance.MinHeight = this._instance.MinWidth = 0;
            // Re-raised with the control as sender and the engine's own arguments.
            this.CoreWebView2InitializationCompleted?.Invoke(sender, e);
        }

#endregion

    }

#endregion

#region public WebView2WrapperDebugLogging class

    /// <summary>
    /// Wraps the Microsoft WebView2 control to provide a level of abstraction and hide implementation details.
    /// Includes debug logging capabilties.
    /// </summary>
    public class WebView2WrapperDebugLogging : IWebView2WPF, IDisposable
    {
        /// <summary>
        /// Passed as MaxStructureDepth to every formatter that _getFormatter creates. It bounds how
        /// deeply argument and value objects are rendered into log text.
        /// </summary>
        private const int MAX_SERIALIZER_DEPTH = 10;
        /// <summary>
        /// All browser state, including pending and live settings, lives in this inner wrapper.
        /// This class adds only logging and its own subscriber lists.
        /// </summary>
        private WebView2Wrapper _instance;
        /// <summary>
        /// Every message from this class goes through _debug to this logger, which is assumed to be
        /// non-null.
        /// </summary>
        private RENSAVIO.Common.Service.Logging.ILogService _logger;
        /// <summary>
        /// A new random identifier per instance, put in every log line so that lines from several
        /// wrappers alive at once can be told apart.
        /// </summary>
        private string uid = Guid.NewGuid().ToString();

        /// <summary>
        /// Initializes a new instance of the WebView2WrapperDebugLogging class.
        /// </summary>
        /// <param name="logger">Logger service to pass logging messages to.</param>
        public WebView2WrapperDebugLogging(RENSAVIO.Common.Service.Logging.ILogService logger)
        {
            // The logger is stored first because _debug uses it on the very next line, before the
            // inner wrapper exists.
            this._logger = logger;
            // includeCaller uses the default skipFrames of 2. Frame 0 is _debug, frame 1 is this
            // constructor, and frame 2 is the code that constructed the wrapper, which is the
            // caller recorded.
            this._debug($"Begin initialization of Microsoft WebView2 wrapper", true);

            this._instance = new WebView2Wrapper();
            // Hooking right after creation means that everything the inner wrapper raises later
            // passes through the logging handlers.
            this._wireEvents();

            this._debug($"Initialized");
        }

#region IWebView2WPF events
        /// <summary>
        /// Subscribers are stored on this private event, not on the inner wrapper. The private
        /// _handleContentLoading sits between the two and logs each raise.
        /// </summary>
        private event EventHandler<CoreWebView2ContentLoadingEventArgs> ContentLoadingInternal;
        /// <summary>
        /// Fires when the ContentLoading event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2ContentLoadingEventArgs> ContentLoading
        {
            // CallerMemberName inside an event accessor yields the event's name. _logEventAdd
            // therefore logs "Add event (ContentLoading)", and skipFrames 3 records the code that
            // subscribed.
            add { this._logEventAdd(); this.ContentLoadingInternal += value; }
            remove { this._logEventRemove(); this.ContentLoadingInternal -= value; }
        }

        /// <summary>
        /// Kept here so that _handleCoreWebView2InitializationCompleted can log the arguments
        /// before subscribers run.
        /// </summary>
        private event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompletedInternal;
        /// <summary>
        /// Fires when the CoreWebView2InitializationCompleted event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted
        {
            add { this._logEventAdd(); this.CoreWebView2InitializationCompletedInternal += value; }
            remove { this._logEventRemove(); this.CoreWebView2InitializationCompletedInternal -= value; }
        }

        private event EventHandler<NavigationCompletedEventArgs> NavigationCompletedInternal;
        /// <summary>
        /// Fires when the NavigationCompleted event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<NavigationCompletedEventArgs> NavigationCompleted
        {
            add { this._logEventAdd(); this.NavigationCompletedInternal += value; }
            remove { this._logEventRemove(); this.NavigationCompletedInternal -= value; }
        }

        private event EventHandler<NavigationStartingEventArgs> NavigationStartingInternal;
        /// <summary>
        /// Fires when the NavigationStarting event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<NavigationStartingEventArgs> NavigationStarting
        {
            add { this._logEventAdd(); this.NavigationStartingInternal += value; }
            remove { this._logEventRemove(); this.NavigationStartingInternal -= value; }
        }

        /// <summary>
        /// Fires when the ProcessFailed event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2ProcessFailedEventArgs> ProcessFailed
        {
            // ProcessFailed is the one event passed straight to the inner wrapper. Adds and
            // removes are logged, but raises are not, and _unwireEvents leaves these subscribers
            // to the inner wrapper's Dispose.
            add { this._logEventAdd(); this._instance.ProcessFailed += value; }
            remove { this._logEventRemove(); this._instance.ProcessFailed -= value; }
        }

        private event EventHandler<CoreWebView2SourceChangedEventArgs> SourceChangedInternal;
        /// <summary>
        /// Fires when the SourceChanged event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2SourceChangedEventArgs> SourceChanged
        {
            add { this._logEventAdd(); this.SourceChangedInternal += value; }
            remove { this._logEventRemove(); this.SourceChangedInternal -= value; }
        }

        private event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceivedInternal;
        /// <summary>
        /// Fires when the WebMessageReceived event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived
        {
            add { this._logEventAdd(); this.WebMessageReceivedInternal += value; }
            remove { this._logEventRemove(); this.WebMessageReceivedInternal -= value; }
        }

        private event EventHandler<EventArgs> ZoomFactorChangedInternal;
        /// <summary>
        /// Fires when the ZoomFactorChanged event for the WebView2 is fired.
        /// </summary>
        public event EventHandler<EventArgs> ZoomFactorChanged
        {
            add { this._logEventAdd(); this.ZoomFactorChangedInternal += value; }
            remove { this._logEventRemove(); this.ZoomFactorChangedInternal -= value; }
        }
#endregion

#region public IWebView2WPF members

        /// <summary>
        /// Gets or sets the value of the AllowExternalDrop property for the WebView2.
        /// </summary>
        public bool AllowExternalDrop
        {
            // In a getter, CallerMemberName gives the property name. Frame 3 counts back from
            // _debug through _logGet and this getter to the reading code, so the log names both
            // the property and its reader.
            get { this._logGet(); return this._instance.AllowExternalDrop; }
            // The value is logged before it is forwarded, so the line appears even when the inner
            // set throws.
            set { this._logSet(value); this._instance.AllowExternalDrop = value; }
        }

        /// <summary>
        /// Gets the value of the CanGoBack property for the WebView2.
        /// </summary>
        public bool CanGoBack
        {
            get { this._logGet(); return this._instance.CanGoBack; }
        }

        /// <summary>
        /// Gets the value of the CanGoForward property for the WebView2.
        /// </summary>
        public bool CanGoForward
        {
            get { this._logGet(); return this._instance.CanGoForward; }
        }

        /// <summary>
        /// Gets the value of the ContextMenu property for the WebView2.
        /// </summary>
        public ContextMenu ContextMenu
        {
            get { this._logGet(); return this._instance.ContextMenu; }
        }

        /// <summary>
        /// Gets the HWND host window for the WebView2 instance.
        /// This is the WPF control that hosts the browser.
        /// </summary>
        public HwndHost Control
        {
            // The only member that is neither logged nor timed. It hands back the inner wrapper's
            // control unchanged.
            get { return this._instance.Control; }
        }

        /// <summary>
        /// Gets or sets the value of the WebView2.CreationProperties property. Useful for setting the root CoreWebView2ControllerOptions.
        /// </summary>
        public CoreWebView2CreationProperties CreationProperties
        {
            get { this._logGet(); return this._instance.CreationProperties; }
            set { this._logSet(value); this._instance.CreationProperties = value; }
        }

        /// <summary>
        /// Gets or sets the value of the DefaultBackgroundColor property for the WebView2.
        /// </summary>
        public Color DefaultBackgroundColor
        {
            get { this._logGet(); return this._instance.DefaultBackgroundColor; }
            set { this._logSet(value); this._instance.DefaultBackgroundColor = value; }
        }

        /// <summary>
        /// Gets or sets the value of the DesignModeForegroundColor property for the WebView2.
        /// </summary>
        public Color DesignModeForegroundColor
        {
            get { this._logGet(); return this._instance.DesignModeForegroundColor; }
            set { this._logSet(value); this._instance.DesignModeForegroundColor = value; }
        }

        /// <summary>
        /// Gets the value of the Effect property for the WebView2.
        /// </summary>
        public Effect Effect
        {
            get { this._logGet(); return this._instance.Effect; }
        }

        /// <summary>
        /// Gets the value of the FocusVisualStyle property for the WebView2.
        /// </summary>
        public Style FocusVisualStyle
        {
            get { this._logGet(); return this._instance.FocusVisualStyle; }
        }

        /// <summary>
        /// Gets the value of the InputScope property for the WebView2.
        /// </summary>
        public InputScope InputScope
        {
            get { this._logGet(); return this._instance.InputScope; }
        }

        /// <summary>
        /// Gets the value of the Opacity property for the WebView2.
        /// </summary>
        public double Opacity
        {
            get { this._logGet(); return this._instance.Opacity; }
        }

        /// <summary>
        /// Gets the value of the OpacityMask property for the WebView2.
        /// </summary>
        public Brush OpacityMask
        {
            get { this._logGet(); return this._instance.OpacityMask; }
        }

        /// <summary>
        /// Gets the value of the CoreWebView2.Settings property from the WebView2.
        /// </summary>
        public IWebView2Settings Settings
        {
            // The returned settings object comes from the inner wrapper. Reads and writes made on
            // it later are not logged, because they never pass through this class.
            get { this._logGet(); return this._instance.Settings; }
        }

        /// <summary>
        /// Gets or sets the value of the Source property for the WebView2.
        /// </summary>
        public Uri Source
        {
            get { this._logGet(); return this._instance.Source; }
            set { this._logSet(value); this._instance.Source = value; }
        }

        /// <summary>
        /// Gets or sets the value of the ZoomFactor property for the WebView2.
        /// </summary>
        public double ZoomFactor
        {
            get { this._logGet(); return this._instance.ZoomFactor; }
            set { this._logSet(value); this._instance.ZoomFactor = value; }
        }
#endregion

#region public members

        /// <summary>
        /// Disposes the current instance.
        /// </summary>
        public void Dispose()
        {
            // The call is logged first, then this class's handlers and subscriber lists are
            // dropped. Last, the inner wrapper disposes the control and clears the ProcessFailed
            // subscribers.
            this._logCall();

            this._unwireEvents();

            this._instance.Dispose();
        }

        /// <summary>
        /// Calls WebView2.EnsureCoreWebView2Async(CoreWebView2Environment environment = null, CoreWebView2ControllerOptions controllerOptions = null)
        /// </summary>
        /// <param name="environment">The environment to use.</param>
        /// <param name="controllerOptions">The controller options to use.</param>
        /// <returns>A task reference</returns>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null, CoreWebView2ControllerOptions controllerOptions = null)
        {
            // Only the start of the call is logged. Completion shows up in the log through the
            // CoreWebView2InitializationCompleted handler.
            this._logCall();

            return this._instance.EnsureCoreWebView2Async(environment, controllerOptions);
        }

        /// <summary>
        /// Calls WebView2.ExecuteScriptAsync(string javaScript)
        /// </summary>
        /// <param name="javaScript">The script to execute.</param>
        /// <returns>A task reference</returns>
        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            this._logCall();

            // Only the method name is logged, not the script text or its result.
            return this._instance.ExecuteScriptAsync(javaScript);
        }

        /// <summary>
        /// Calls WebView2.GoBack()
        /// </summary>
        public void GoBack()
        {
            this._logCall();

            this._instance.GoBack();
        }

        /// <summary>
        /// Calls WebView2.GoForward()
        /// </summary>
        public void GoForward()
        {
            this._logCall();

            this._instance.GoForward();
        }

        /// <summary>
        /// Calls WebView2.NavigateToString(string htmlContent)
        /// </summary>
        public void NavigateToString(string htmlContent)
        {
            this._logCall();

            // The HTML content itself is not written to the log, only the call.
            this._instance.NavigateToString(htmlContent);
        }

        /// <summary>
        /// Calls WebView2.Reload()
        /// </summary>
        public void Reload()
        {
            this._logCall();

            this._instance.Reload();
        }

        /// <summary>
        /// Calls WebView2.Stop()
        /// </summary>
        public void Stop()
        {
            this._logCall();

            this._instance.Stop();
        }
#endregion

#region private members
        /// <summary>
        /// Writes one debug line tagged with uid. With includeCaller, a StackFrame taken skipFrames
        /// above this method is passed to Caller, and its text is placed in brackets. The public
        /// members go through one helper, so they pass 3. Example: Reload, then _logCall, then
        /// _debug puts the code that called Reload at frame 3.
        /// </summary>
        private void _debug(string message, bool includeCaller = false, int skipFrames = 2)
        {
            if (includeCaller)
                this._logger.Debug(string.Format("WebView2Wrapper ({0}) [{1}] - {2}", this.uid, new RENSAVIO.Common.Service.Logging.Caller(new System.Diagnostics.StackFrame(skipFrames)), message));
            else
                this._logger.Debug($"WebView2Wrapper ({this.uid}) - {message}");
        }


        /// <summary>
        /// Builds a new formatter for each message, so each one starts with the depth limit set and
        /// no two log calls share formatter state.
        /// </summary>
        private RENSAVIO.Common.Debugging.ObjectDataFormatter _getFormatter()
        {
            return new RENSAVIO.Common.Debugging.ObjectDataFormatter() { MaxStructureDepth = MAX_SERIALIZER_DEPTH };
        }

        /// <summary>
        /// Every relay logs the arguments first and then re-raises them with the sender it
        /// received. For forwarded control events, that sender is the WebView2 control.
        /// </summary>
        private void _handleContentLoading(object sender, CoreWebView2ContentLoadingEventArgs e)
        {
            this._logEvent(e);
            this.ContentLoadingInternal?.Invoke(sender, e);
        }

        /// <summary>
        /// Raised after the inner wrapper has applied pending settings, so subscribers here also
        /// see live settings.
        /// </summary>
        private void _handleCoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            this._logEvent(e);
            this.CoreWebView2InitializationCompletedInternal?.Invoke(sender, e);
        }

        /// <summary>
        /// The arguments are the converted NavigationCompletedEventArgs, not the core type, and
        /// they are formatted as such.
        /// </summary>
        private void _handleNavigationCompleted(object sender, NavigationCompletedEventArgs e)
        {
            this._logEvent(e);
            this.NavigationCompletedInternal?.Invoke(sender, e);
        }

        private void _handleNavigationStarting(object sender, NavigationStartingEventArgs e)
        {
            this._logEvent(e);
            this.NavigationStartingInternal?.Invoke(sender, e);
        }

        private void _handleSourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
        {
            this._logEvent(e);
            this.SourceChangedInternal?.Invoke(sender, e);
        }

        private void _handleWebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            this._logEvent(e);
            this.WebMessageReceivedInternal?.Invoke(sender, e);
        }

        /// <summary>
        /// The arguments here are plain EventArgs with no payload, so the logged text carries
        /// little beyond the handler name.
        /// </summary>
        private void _handleZoomFactorChanged(object sender, EventArgs e)
        {
            this._logEvent(e);
            this.ZoomFactorChangedInternal?.Invoke(sender, e);
        }

        /// <summary>
        /// CallerMemberName fills call with the public method's name, so Stop produces "Calling
        /// Stop". Frame 3 is the code that called Stop.
        /// </summary>
        private void _logCall([System.Runtime.CompilerServices.CallerMemberName]string call = null)
        {
            this._debug($"Calling {call}", true, 3);
        }

        /// <summary>
        /// ev receives the relay method's own name, such as "_handleSourceChanged", not the public
        /// event name. Formatting errors are caught, so a failure to render never stops the event
        /// from being raised.
        /// </summary>
        private void _logEvent(object EventArgs, [System.Runtime.CompilerServices.CallerMemberName]string ev = null)
        {
            string message;

            try
            {
                // Stringify walks the argument object down to the depth limit, and any exception
                // it throws is caught below.
                message = $"Event fired: {ev} - Args={this._getFormatter().Stringify(EventArgs)}";
            }
            catch (Exception ex)
            {
                // The exception text produced by ExceptionExtensions.Unroll replaces the formatted
                // arguments in the log line.
                message = $"Error logging event value for event: {ev} - {RENSAVIO.Common.Extensions.ExceptionExtensions.Unroll(ex)}";
            }

            // No caller frame is taken here, because the relay is called by the control rather
            // than by user code.
            this._debug(message);
        }
        private void _logEventAdd([System.Runtime.CompilerServices.CallerMemberName]string eventName = null)
        {
            // skipFrames 3 skips _debug, this helper and the accessor, which records the
            // subscribing code.
            this._debug($"Add event ({eventName})", true, 3);
        }

        private void _logEventRemove([System.Runtime.CompilerServices.CallerMemberName]string eventName = null)
        {
            this._debug($"Remove event ({eventName})", true, 3);
        }

        /// <summary>
        /// For a getter, property holds the property name, for example "Getting property
        /// 'CanGoBack'".
        /// </summary>
        private void _logGet([System.Runtime.CompilerServices.CallerMemberName]string property = null)
        {
            this._debug($"Getting property '{property}'", true, 3);
        }

        /// <summary>
        /// value arrives boxed, whatever its type. A failure while formatting it is logged in its
        /// place, and the property is still set by the caller afterwards.
        /// </summary>
        private void _logSet(object value, [System.Runtime.CompilerServices.CallerMemberName]string call = null)
        {
            string message;

            try
            {
                // Produces text such as "Setting property Source=" followed by the formatter's
                // rendering of the new value.
                message = $"Setting property {call}={this._getFormatter().Stringify(value)}";
            }
            catch (Exception ex)
            {
                message = $"Error getting object value for {call}: {RENSAVIO.Common.Extensions.ExceptionExtensions.Unroll(ex)}";
            }

            this._debug(message, true, 3);
        }

        /// <summary>
        /// Detaches each relay from the inner wrapper, then nulls the private subscriber lists so
        /// that no further events reach them and they are not kept alive. It must list the same
        /// events as _wireEvents.
        /// </summary>
        private void _unwireEvents()
        {
            if (this._instance != null)
            {
                this._instance.ContentLoading -= this._handleContentLoading;
                this._instance.CoreWebView2InitializationCompleted -= this._handleCoreWebView2InitializationCompleted;
                this._instance.NavigationCompleted -= this._handleNavigationCompleted;
                this._instance.NavigationStarting -= this._handleNavigationStarting;
                this._instance.SourceChanged -= this._handleSourceChanged;
                this._instance.WebMessageReceived -= this._handleWebMessageReceived;
                this._instance.ZoomFactorChanged -= this._handleZoomFactorChanged;
            }

            // The lists are cleared even if _instance was null, so subscribers never outlive
            // Dispose.
            this.ContentLoadingInternal = null;
            this.CoreWebView2InitializationCompletedInternal = null;
            this.NavigationCompletedInternal = null;
            this.NavigationStartingInternal = null;
            this.SourceChangedInternal = null;
            this.WebMessageReceivedInternal = null;
            this.ZoomFactorChangedInternal = null;
        }

        /// <summary>
        /// Attaches one relay per event except ProcessFailed. Running this twice would log and
        /// raise every event twice, because the relays would be attached twice.
        /// </summary>
        private void _wireEvents()
        {
            this._instance.ContentLoading += this._handleContentLoading;
            this._instance.CoreWebView2InitializationCompleted += this._handleCoreWebView2InitializationCompleted;
            this._instance.NavigationCompleted += this._handleNavigationCompleted;
            this._instance.NavigationStarting += this._handleNavigationStarting;
            this._instance.SourceChanged += this._handleSourceChanged;
            this._instance.WebMessageReceived += this._handleWebMessageReceived;
            this._instance.ZoomFactorChanged += this._handleZoomFactorChanged;
        }
#endregion

    }
#endregion

#region public enum NavigationType
    public enum NavigationType
    {
        URI,
        DocumentText
    }
#endregion

#region public IWebView2WPF interface
    /// <summary>
    /// Encapsulates functionality of Microsoft.Web.WebView2.Wpf.WebView2
    /// </summary>
    public interface IWebView2WPF : IDisposable
    {
        /// <summary>
        /// Gets the WebView2.Control property.
        /// </summary>
        HwndHost Control { get; }

        /// <summary>
        /// Gets or sets the value of the WebView2.CreationProperties property.
        /// </summary>
        CoreWebView2CreationProperties CreationProperties { get; set; }

        /// <summary>
        /// Gets the value of the WebView2.Settings property.
        /// </summary>
        IWebView2Settings Settings { get; }

        /// <summary>
        /// Gets or sets the value of the Source property.
        /// </summary>
        Uri Source { get; set; }

        /// <summary>
        /// Gets the value of the WebView2.CanGoBack property.
        /// </summary>
        bool CanGoBack { get; }

        /// <summary>
        /// Gets the value of the WebView2.CanGoForward property.
        /// </summary>
        bool CanGoForward { get; }

        /// <summary>
        /// Gets or sets the value of the WebView2.ZoomFactor property.
        /// </summary>
        double ZoomFactor { get; set; }

        /// <summary>
        /// Gets  or sets the value of the WebView2.DefaultBackgroundColor property.
        /// </summary>
        Color DefaultBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the value of the WebView2.AllowExternalDrop property.
        /// </summary>
        bool AllowExternalDrop { get; set; }

        /// <summary>
        /// Gets or sets the value of the WebView2.DesignModeForegroundColor property.
        /// </summary>
        Color DesignModeForegroundColor { get; set; }

        /// <summary>
        /// Gets the value of the WebView2.OpacityMask property.
        /// </summary>
        Brush OpacityMask { get; }

        /// <summary>
        /// Gets the value of the WebView2.Opacity property.
        /// </summary>
        double Opacity { get; }

        /// <summary>
        /// Gets the value of the WebView2.Effect property.
        /// </summary>
        Effect Effect { get; }

        /// <summary>
        /// Gets the value of the WebView2.ContextMenu property.
        /// </summary>
        ContextMenu ContextMenu { get; }

        /// <summary>
        /// Gets the value of the WebView2.FocusVisualStyle property.
        /// </summary>
        Style FocusVisualStyle { get; }

        /// <summary>
        /// Gets the value of the WebView2.InputScope property.
        /// </summary>
        InputScope InputScope { get; }


        // Events

        /// <summary>
        /// Fires when the WebView2.CoreWebView2InitializationCompleted event is triggered.
        /// </summary>
        event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

        /// <summary>
        /// Fires when the WebView2.SourceChanged event is triggered.
        /// </summary>
        event EventHandler<CoreWebView2SourceChangedEventArgs> SourceChanged;

        /// <summary>
        /// Fires when the WebView2.NavigationStarting event is triggered.
        /// </summary>
        event EventHandler<NavigationStartingEventArgs> NavigationStarting;

        /// <summary>
        /// Fires when the WebView2.NavigationCompleted event is triggered.
        /// </summary>
        event EventHandler<NavigationCompletedEventArgs> NavigationCompleted;

        /// <summary>
        /// Fires when the WebView2.ProcessFailed event is triggered.
        /// </summary>
        event EventHandler<CoreWebView2ProcessFailedEventArgs> ProcessFailed;

        /// <summary>
        /// Fires when the WebView2.ZoomFactorChanged event is triggered.
        /// </summary>
        event EventHandler<EventArgs> ZoomFactorChanged;

        /// <summary>
        /// Fires when the WebView2.ContentLoading event is triggered.
        /// </summary>
        event EventHandler<CoreWebView2ContentLoadingEventArgs> ContentLoading;

        /// <summary>
        /// Fires when the WebView2.WebMessageReceived event is triggered.
        /// </summary>
        event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;


        // Methods

        /// <summary>
        /// Calls the WebView2.EnsureCoreWebView2Async method.
        /// </summary>
        /// <param name="environment">The environment to use.</param>
        /// <param name="controllerOptions">The controller options to use.</param>
        /// <returns>A task reference</returns>
        Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null, CoreWebView2ControllerOptions controllerOptions = null);

        /// <summary>
        /// Calls the WebView2.GoBack method.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Calls the WebView2.GoForward method.
        /// </summary>
        void GoForward();

        /// <summary>
        /// Calls the WebView2.Reload method.
        /// </summary>
        void Reload();

        /// <summary>
        /// Calls the WebView2.Stop method.
        /// </summary>
        void Stop();

        /// <summary>
        /// Calls the WebView2.NavigateToString method.
        /// </summary>
        /// <param name="htmlContent">The HTML string to navigate to.</param>
        void NavigateToString(string htmlContent);

        /// <summary>
        /// Calls the WebView2.ExecuteScriptAsync.
        /// </summary>
        /// <param name="javaScript">The script to execute.</param>
        /// <returns>A task reference.</returns>
        Task<string> ExecuteScriptAsync(string javaScript);
    }
#endregion

#region public IWebView2Settings interface
    /// <summary>
    /// Encapsulates the functionality of WebView2.CoreWebView2.CoreWebView2Settings.
    /// </summary>
    public interface IWebView2Settings
    {
        /// <summary>
        /// Gets or sets the value of the AreBrowserAcceleratorKeysEnabled property.
        /// </summary>
        bool AreBrowserAcceleratorKeysEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the AreDefaultContextMenusEnabled property.
        /// </summary>
        bool AreDefaultContextMenusEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the AreDefaultScriptDialogsEnabled property.
        /// </summary>
        bool AreDefaultScriptDialogsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the AreDevToolsEnabled property.
        /// </summary>
        bool AreDevToolsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the AreHostObjectsAllowed property.
        /// </summary>
        bool AreHostObjectsAllowed { get; set; }

        /// <summary>
        /// Gets or sets the value of the HiddenPdfToolbarItems property.
        /// </summary>
        CoreWebView2PdfToolbarItems HiddenPdfToolbarItems { get; set; }

        /// <summary>
        /// Gets or sets the value of the IsBuiltInErrorPageEnabled property.
        /// </summary>
        bool IsBuiltInErrorPageEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the IsGeneralAutofillEnabled property.
        /// </summary>
        bool IsGeneralAutofillEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the IsPasswordAutosaveEnabled property.
        /// </summary>
        bool IsPasswordAutosaveEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the IsPinchZoomEnabled property.
        /// </summary>
        bool IsPinchZoomEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the IsScriptEnabled property.
        /// </summary>
        bool IsScriptEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the IsStatusBarEnabled property.
        /// </summary>
        bool IsStatusBarEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the IsSwipeNavigationEnabled property.
        /// </summary>
        bool IsSwipeNavigationEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the IsWebMessageEnabled property.
        /// </summary>
        bool IsWebMessageEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the IsZoomControlEnabled property.
        /// </summary>
        bool IsZoomControlEnabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the UserAgent property.
        /// </summary>
        string UserAgent { get; set; }
    }
#endregion
}
