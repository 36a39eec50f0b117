/*
 * Holds WebView2 settings as plain values behind IWebView2Settings, so they can be read and
 * written without a live engine. Each property starts at the default shown on its line.
 */
using Microsoft.Web.WebView2.Core;

namespace EdgeBrowserCommon
{
	public class CoreWebView2SettingsPOCO :IWebView2Settings
	{
		public bool			AreBrowserAcceleratorKeysEnabled {get;set;} = true;
		public bool			AreDefaultContextMenusEnabled {get;set;} = true;
		public bool			AreDefaultScriptDialogsEnabled {get;set;} = true;
		public bool			AreDevToolsEnabled {get;set;} = true;
		public bool			AreHostObjectsAllowed {get;set;} = true;
		public CoreWebView2PdfToolbarItems	HiddenPdfToolbarItems {get;set;} = CoreWebView2PdfToolbarItems.None;
		public bool			IsBuiltInErrorPageEnabled {get;set;} = true;
		public bool			IsGeneralAutofillEnabled {get;set;} = true;
		/// <summary>
		/// Starts false, unlike the other toggles. EdgeBrowser also forces password autosave off on
		/// the live engine after every initialization.
		/// </summary>
		public bool			IsPasswordAutosaveEnabled {get;set;} = false;
		public bool			IsPinchZoomEnabled {get;set;} = true;
		public bool			IsScriptEnabled {get;set;} = true;
		public bool			IsStatusBarEnabled {get;set;} = true;
		public bool			IsSwipeNavigationEnabled {get;set;} = true;
		public bool			IsWebMessageEnabled {get;set;} = true;
		public bool			IsZoomControlEnabled {get;set;} = true;
		public string		UserAgent {get;set;} = null;
	}
}
