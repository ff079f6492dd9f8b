/*
 * Snaps a raw rotation sensor reading to a RotationSensorStep value, using a fixed window around
 * each step and an open-ended band at the top.
 */
namespace SELDELOR.Abby.Shared.Utilities
{
    public static class ControlUtility
    {
        /// <summary>
        /// Full width of each step's window: halved on either side for Step0 to Step3, but taken
        /// whole below StepMax.
        /// </summary>
        private const int StepTolerance = 70;
        /// <summary>
        /// StepTolerance / 2 is 35, so 165–235 gives 200, up to 765–835 giving 800; 929 and above
        /// gives 999; anything else returns -1.
        /// </summary>
        public static int GetSensorStepValue(int val)
        {
            // Stays -1 when the reading falls in no window, such as a gap between steps.
            var sensorStepVal = -1;
            // Bounds are inclusive, and the first matching step in this order wins.
            if (val >= (int)RotationSensorStep.Step0 - StepTolerance / 2 && val <= (int)RotationSensorStep.Step0 + StepTolerance / 2) sensorStepVal = (int)RotationSensorStep.Step0; 
            else if (val >= (int)RotationSensorStep.Step1 - StepTolerance / 2 && val <= (int)RotationSensorStep.Step1 + StepTolerance / 2) sensorStepVal = (int)RotationSensorStep.Step1; 
            else if (val >= (int)RotationSensorStep.Step2 - StepTolerance / 2 && val <= (int)RotationSensorStep.Step2 + StepTolerance / 2) sensorStepVal = (int)RotationSensorStep.Step2; 
            else if (val >= (int)RotationSensorStep.Step3 - StepTolerance / 2 && val <= (int)RotationSensorStep.Step3 + StepTolerance / 2) sensorStepVal = (int)RotationSensorStep.Step3; 
            else if (val >= (int)RotationSensorStep.StepMax - StepTolerance) sensorStepVal = (int)RotationSensorStep.StepMax; 
            return sensorStepVal;
        }
    }
}
