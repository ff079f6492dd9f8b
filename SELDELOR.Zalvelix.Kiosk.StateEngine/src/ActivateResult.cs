/*
 * Holds an activation outcome as a mutable object: a result type, plus a dialog name and an error
 * message.
 */
using SELDELOR.ZALVELIX.Display.Shared.Models;

namespace SELDELOR.Zalvelix.Kiosk.StateEngine
{
    internal class ActivateResult
    {
        public ProcessResultType ProcessResultType { get; set; }

        public string DialogName { get; set; }

        public string ErrorMessage { get; set; }
    }
}
