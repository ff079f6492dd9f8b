using System;
using System.Windows;

namespace SELDELOR.ZALVELIX.Display.Shared.Helpers
{
    public static class DispatcherHelper
    {
        /// <summary>
        /// Runs the action on the UI thread: at once when called there, else queued to it.
        /// </summary>
        public static void CheckBeginInvokeOnUI(Action action)
        {
            var dispatcher = Application.Current.Dispatcher;
            if (dispatcher.CheckAccess())
                action();
            else
                dispatcher.BeginInvoke(action);
        }
    }
}
