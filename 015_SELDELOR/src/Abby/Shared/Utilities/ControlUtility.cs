namespace SELDELOR.Abby.Shared.Utilities
{
    public static class ControlUtility
    {
        private const int StepTolerance = 70;
        /// <summary>
        /// StepTolerance / 2 is 35, so 165–235 gives 200, up to 765–835 giving 800; 929 and above
        /// gives 999; anything else returns -1.
        /// </summary>
        public static int GetSensorStepValue(int val)
        {
            var sensorStepVal = -1;
            if (val >= 200 - StepTolerance / 2 && val <= 200 + StepTolerance / 2) sensorStepVal = 200; 
            else if (val >= 400 - StepTolerance / 2 && val <= 400 + StepTolerance / 2) sensorStepVal = 400; 
            else if (val >= 600 - StepTolerance / 2 && val <= 600 + StepTolerance / 2) sensorStepVal = 600; 
            else if (val >= 800 - StepTolerance / 2 && val <= 800 + StepTolerance / 2) sensorStepVal = 800; 
            else if (val >= 999 - StepTolerance) sensorStepVal = 999; 
            return sensorStepVal;
        }
    }
}
