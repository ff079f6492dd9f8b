/*
 * Declares lookups for a window's current screen or a screen picked by number.
 */
using System.Windows;

namespace SELDELOR.Abby.Kiosk
{
    public interface IScreenHandlerHelper
    {
        System.Windows.Forms.Screen GetCurrentScreen(Window window);
        System.Windows.Forms.Screen GetScreen(int requestedScreen);
    }
}
