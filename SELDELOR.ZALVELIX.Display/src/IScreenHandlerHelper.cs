/*
 * Looks up a display screen by its window or by number.
 */
using System.Windows;
using System.Windows.Forms;

namespace SELDELOR.ZALVELIX.Display;

public interface IScreenHandlerHelper
{
    Screen GetCurrentScreen(Window window);
    Screen GetScreen(int requestedScreen);
}
