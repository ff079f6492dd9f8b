using System;
using NAudio.CoreAudioApi;

namespace SELDELOR.ZALVELIX.Display.Shared.Helpers
{
    /// <summary>
    /// The master volume of the default playback device, through the Windows Core Audio endpoint volume.
    /// </summary>
    public static class AudioManager
    {
        /// <summary>
        /// The master volume, 0 to 100; -1 when the device cannot be read.
        /// </summary>
        public static float GetMasterVolume()
        {
            using (var device = GetDefaultDevice())
                return device == null ? -1 : device.AudioEndpointVolume.MasterVolumeLevelScalar * 100;
        }

        /// <summary>
        /// Moves the master volume by the step given (percentage points), within 0 to 100.
        /// </summary>
        public static void StepMasterVolume(float stepAmount)
        {
            using (var device = GetDefaultDevice())
            {
                if (device == null) return;
                var volume = device.AudioEndpointVolume;
                volume.MasterVolumeLevelScalar = Math.Max(0, Math.Min(1, volume.MasterVolumeLevelScalar + stepAmount / 100));
            }
        }

        private static MMDevice GetDefaultDevice()
        {
            try
            {
                using (var enumerator = new MMDeviceEnumerator())
                    return enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
