/*
 * Publicly visible mutable result that pairs a processing outcome with activation permission,
 * sensor change details, dialog and caregiver content, and error text, all through settable
 * properties.
 */
using SELDELOR.ZALVELIX.Display.Shared.Models;

namespace SELDELOR.Zalvelix.Kiosk.StateEngine
{
    public class ProcessResult
    {
        public ProcessResultType ProcessResultType { get; set; }

        public bool CanActivate { get; set; }

        public SensorChangeType SensorChangeType { get; set; }

        public int SensorValue { get; set; }

        public string DialogName { get; set; }

        public CaregiverContent CaregiverResidentContent { get; set; }

        public string ErrorMessage { get; set; }
    }
}
