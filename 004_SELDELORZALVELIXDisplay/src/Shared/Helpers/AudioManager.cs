using System;
using System.Runtime.InteropServices;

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
            var volume = GetEndpointVolume();
            if (volume == null) return -1;
            try
            {
                Marshal.ThrowExceptionForHR(volume.GetMasterVolumeLevelScalar(out var level));
                return level * 100;
            }
            finally
            {
                Marshal.ReleaseComObject(volume);
            }
        }

        /// <summary>
        /// Moves the master volume by the step given (percentage points), within 0 to 100.
        /// </summary>
        public static void StepMasterVolume(float stepAmount)
        {
            var volume = GetEndpointVolume();
            if (volume == null) return;
            try
            {
                Marshal.ThrowExceptionForHR(volume.GetMasterVolumeLevelScalar(out var level));
                var newLevel = Math.Max(0, Math.Min(1, level + stepAmount / 100));
                Marshal.ThrowExceptionForHR(volume.SetMasterVolumeLevelScalar(newLevel, Guid.Empty));
            }
            finally
            {
                Marshal.ReleaseComObject(volume);
            }
        }

        private static IAudioEndpointVolume GetEndpointVolume()
        {
            IMMDeviceEnumerator enumerator = null;
            IMMDevice device = null;
            try
            {
                enumerator = (IMMDeviceEnumerator)new MMDeviceEnumerator();
                Marshal.ThrowExceptionForHR(enumerator.GetDefaultAudioEndpoint(0 /* render */, 1 /* multimedia */, out device));
                var iid = typeof(IAudioEndpointVolume).GUID;
                Marshal.ThrowExceptionForHR(device.Activate(ref iid, 23 /* CLSCTX_ALL */, IntPtr.Zero, out var endpointVolume));
                return (IAudioEndpointVolume)endpointVolume;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (device != null) Marshal.ReleaseComObject(device);
                if (enumerator != null) Marshal.ReleaseComObject(enumerator);
            }
        }

        [ComImport, Guid("BCDE0395-E52F-467C-8E3D-C4579291692E")]
        private class MMDeviceEnumerator
        {
        }

        [ComImport, Guid("A95664D2-9614-4F35-A746-DE8DB63617E6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IMMDeviceEnumerator
        {
            int NotImpl1();
            int GetDefaultAudioEndpoint(int dataFlow, int role, out IMMDevice device);
        }

        [ComImport, Guid("D666063F-1587-4E43-81F1-B948E807363F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IMMDevice
        {
            int Activate(ref Guid iid, int clsCtx, IntPtr activationParams, [MarshalAs(UnmanagedType.IUnknown)] out object endpointVolume);
        }

        [ComImport, Guid("5CDF2C82-841E-4546-9722-0CF74078229A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IAudioEndpointVolume
        {
            int NotImpl1();
            int NotImpl2();
            int GetChannelCount(out int channelCount);
            int SetMasterVolumeLevel(float levelDb, Guid eventContext);
            int SetMasterVolumeLevelScalar(float level, Guid eventContext);
            int GetMasterVolumeLevel(out float levelDb);
            int GetMasterVolumeLevelScalar(out float level);
        }
    }
}
