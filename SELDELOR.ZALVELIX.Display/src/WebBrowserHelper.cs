/*
 * Lets markup give a CefSharp browser a context-menu handler through an attached property. Its
 * change callback copies each new value onto the browser's own MenuHandler.
 */
using CefSharp.Wpf;
using System.Windows;

namespace SELDELOR.ZALVELIX.Display
{
	public static class WebBrowserHelper
	{
		public static readonly DependencyProperty MenuHandlerProperty =
			   DependencyProperty.RegisterAttached("MenuHandler", typeof(CefSharpContextMenu.MenuHandler), typeof(WebBrowserHelper), new PropertyMetadata(OnMenuHandlerChanged));

        public static CefSharpContextMenu.MenuHandler GetMenuHandler(DependencyObject dependencyObject)
        {
            return (CefSharpContextMenu.MenuHandler)dependencyObject.GetValue(MenuHandlerProperty);
        }

        public static void SetMenuHandler(DependencyObject dependencyObject, CefSharpContextMenu.MenuHandler menuHandler)
        {
            dependencyObject.SetValue(MenuHandlerProperty, menuHandler);
        }

        private static void OnMenuHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// On any other element the value is stored but has no effect.
			var browser = d as ChromiumWebBrowser;
			if (browser == null)
				return;
			// The "as" cast means clearing the property sets the browser's handler to null.
			browser.MenuHandler = e.NewValue as CefSharpContextMenu.MenuHandler;
		}
	}
}
