/*
 * Two plain property bags describe the outcome of processing: a public one with sensor, dialog and
 * caregiver details, and a smaller activation result.
 */
using SELDELOR.ZALVELIX.Display.Shared.Models;

namespace SELDELOR.ZALVELIX.Display.StateEngine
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

    /// <summary>
    /// With no access modifier, this class is internal and visible only within this assembly.
    /// </summary>
    class ActivateResult
    {
        public ProcessResultType ProcessResultType { get; set; }
        public string DialogName { get; set; }
        public string ErrorMessage { get; set; }
    }
}
