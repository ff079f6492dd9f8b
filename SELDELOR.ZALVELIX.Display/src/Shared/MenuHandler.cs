/*
 * Suppresses the browser's right-click menu: CEF shows no menu when its model is emptied before
 * display, and each other callback does nothing or returns false, so CEF's default handling acts
 * on that empty model.
 */
using CefSharp;

namespace CefSharpContextMenu
{
    /// <summary>
    /// Takes every item out of the browser's right-click menu, so a kiosk user gets none.
    /// </summary>
    public class MenuHandler : IContextMenuHandler
    {
        public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            model.Clear();
        }

        public bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {
        }

        public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // False lets CEF run its default menu code, which finds nothing to show after the
            // clear.
            return false;
        }
    }
}
