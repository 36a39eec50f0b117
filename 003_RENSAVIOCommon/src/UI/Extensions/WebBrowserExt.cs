/*
 * Attached HtmlContent string property that displays its new value in a WebBrowser by calling
 * NavigateToString whenever it changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENSAVIO.Common.UI.Extensions
{
  public static class WebBrowserExt
  {
    public static readonly DependencyProperty HtmlContentProperty =
      DependencyProperty.RegisterAttached("HtmlContent", typeof(string), typeof(WebBrowserExt), new PropertyMetadata(_handleHtmlContentChanged));

    [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
    public static string GetHtmlContent(DependencyObject target)
    {
      return (string) target.GetValue(HtmlContentProperty);
    }

    [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
    public static void SetHtmlContent(DependencyObject target, string value)
    {
      target.SetValue(HtmlContentProperty, value);
    }

    public static void _handleHtmlContentChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var browser = target as WebBrowser;
      // Setting it on anything other than a WebBrowser has no effect.
      if (browser == null) return;
      var s = e.NewValue as string;
      // Null is skipped, so clearing the value leaves the last page displayed; an empty string
      // shows a blank page.
      if (s == null) return;
      browser.NavigateToString(s.Length == 0 ? " " : s);
    }
  }
}
