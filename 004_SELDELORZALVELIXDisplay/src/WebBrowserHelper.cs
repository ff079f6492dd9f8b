using CefSharp.Wpf;
using System.Windows;

namespace SELDELOR.ZALVELIX.Display
{
	public static class WebBrowserHelper
	{
		/// <summary>
		/// Attached property for XAML; its change callback copies each new value onto a
		/// ChromiumWebBrowser's MenuHandler.
		/// </summary>
		public static readonly DependencyProperty MenuHandlerProperty =
			   DependencyProperty.RegisterAttached("MenuHandler", typeof(CefSharpContextMenu.MenuHandler), typeof(WebBrowserHelper), new PropertyMetadata(OnMenuHandlerChanged));

        public static CefSharpContextMenu.MenuHandler GetMenuHandler(DependencyObject dependencyObject)
        {
            return (CefSharpContextMenu.MenuHandler)dependencyObject.GetValue(MenuHandlerProperty);
        }

        public static void SetMenuHandler(DependencyObject dependencyObject, CefSharpContextMenu.MenuHandler body)
        {
            dependencyObject.SetValue(MenuHandlerProperty, body);
        }

        private static void OnMenuHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var _Instance = d as ChromiumWebBrowser;
			// Other element types are ignored; clearing the property passes null through, removing
			// the handler.
			if (_Instance == null)
				return;
			_Instance.MenuHandler = e.NewValue as CefSharpContextMenu.MenuHandler;
		}
	}
}
