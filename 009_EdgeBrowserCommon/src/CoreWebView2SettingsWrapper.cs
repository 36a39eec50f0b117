/*
 * Exposes a live CoreWebView2Settings object through IWebView2Settings by forwarding every get and
 * set straight to the wrapped instance. Changes therefore reach the engine at once, and nothing is
 * cached here. It shares the interface with the plain-value settings class, so callers can work
 * against either one.
 */
using Microsoft.Web.WebView2.Core;

namespace EdgeBrowserCommon
{
	public class CoreWebView2SettingsWrapper :IWebView2Settings
	{
		/// <summary>
		/// The instance must be non-null: it is stored unchecked, and every property dereferences
		/// it.
		/// </summary>
		public				CoreWebView2SettingsWrapper(CoreWebView2Settings instance)
		{
			_instance = instance;
		}

		public bool			AreBrowserAcceleratorKeysEnabled { get => _instance.AreBrowserAcceleratorKeysEnabled; set => _instance.AreBrowserAcceleratorKeysEnabled = value; }
		public bool			AreDefaultContextMenusEnabled { get => _instance.AreDefaultContextMenusEnabled; set => _instance.AreDefaultContextMenusEnabled = value; }
		public bool			AreDefaultScriptDialogsEnabled { get => _instance.AreDefaultScriptDialogsEnabled; set => _instance.AreDefaultScriptDialogsEnabled = value; }
		public bool			AreDevToolsEnabled { get => _instance.AreDevToolsEnabled; set => _instance.AreDevToolsEnabled = value; }
		public bool			AreHostObjectsAllowed { get => _instance.AreHostObjectsAllowed; set => _instance.AreHostObjectsAllowed = value; }
		public CoreWebView2PdfToolbarItems	HiddenPdfToolbarItems { get => _instance.HiddenPdfToolbarItems; set => _instance.HiddenPdfToolbarItems = value; }
		public bool			IsBuiltInErrorPageEnabled { get => _instance.IsBuiltInErrorPageEnabled; set => _instance.IsBuiltInErrorPageEnabled = value; }
		public bool			IsGeneralAutofillEnabled { get => _instance.IsGeneralAutofillEnabled; set => _instance.IsGeneralAutofillEnabled = value; }
		public bool			IsPasswordAutosaveEnabled { get => _instance.IsPasswordAutosaveEnabled; set => _instance.IsPasswordAutosaveEnabled = value; }
		public bool			IsPinchZoomEnabled { get => _instance.IsPinchZoomEnabled; set => _instance.IsPinchZoomEnabled = value; }
		public bool			IsScriptEnabled { get => _instance.IsScriptEnabled; set => _instance.IsScriptEnabled = value; }
		public bool			IsStatusBarEnabled { get => _instance.IsStatusBarEnabled; set => _instance.IsStatusBarEnabled = value; }
		public bool			IsSwipeNavigationEnabled { get => _instance.IsSwipeNavigationEnabled; set => _instance.IsSwipeNavigationEnabled = value; }
		public bool			IsWebMessageEnabled { get => _instance.IsWebMessageEnabled; set => _instance.IsWebMessageEnabled = value; }
		public bool			IsZoomControlEnabled { get => _instance.IsZoomControlEnabled; set => _instance.IsZoomControlEnabled = value; }
		public string		UserAgent { get => _instance.UserAgent; set => _instance.UserAgent = value; }

		/// <summary>
		/// This is the wrapper's only state. Reads always return whatever the engine's settings
		/// object holds at that moment, including values set through it by other code.
		/// </summary>
		private CoreWebView2Settings _instance;
	}
}
