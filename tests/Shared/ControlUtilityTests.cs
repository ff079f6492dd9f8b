/*
 * Checks that GetSensorStepValue maps readings in each band to that band's step (200, 400, 600,
 * 800 or 999) and maps readings between bands to -1.
 */
using SELDELOR.Abby.Shared.Utilities;
using Xunit;

namespace SELDELOR.Tests.Shared
{
    public class ControlUtilityTests
    {
        /// <summary>
        /// The rows sit on band edges, for example 164 giving -1 while 165 gives 200, and 235
        /// giving 200 while 236 gives -1, so each row pins one boundary.
        /// </summary>
        [Theory]
        [InlineData(164, -1)]
        [InlineData(165, 200)]
        [InlineData(235, 200)]
        [InlineData(236, -1)]
        [InlineData(365, 400)]
        [InlineData(635, 600)]
        [InlineData(765, 800)]
        [InlineData(836, -1)]
        [InlineData(928, -1)]
        [InlineData(929, 999)]
        [InlineData(1023, 999)]
        public void GetSensorStepValue_MapsEachBandToItsStep(int reading, int step)
        {
            Assert.Equal(step, ControlUtility.GetSensorStepValue(reading));
        }
    }
}
