// Stand-in for the HID game controller of Windows.Gaming.Input (a device; not the real thing). One controller,
// named "HID-compliant game controller" as a kiosk's control panel is, with 32 buttons whose states it reads from the
// file that the appSetting RawGameControllerFile names: 32 characters, '1' for pressed and '0' for released, button 1
// first (white space is ignored). While that file exists the controller counts as connected: subscribing to
// RawGameControllerAdded raises it for the connected controller, as Windows does for devices already present.
using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Windows.Gaming.Input
{
    public enum GameControllerSwitchPosition
    {
        Center
    }

    public class RawGameController
    {
        private static readonly RawGameController Connected = new RawGameController();

        private RawGameController()
        {
        }

        public static event EventHandler<RawGameController> RawGameControllerAdded
        {
            add
            {
                if (File.Exists(ButtonFile)) value(null, Connected);
            }
            remove
            {
            }
        }

        public static event EventHandler<RawGameController> RawGameControllerRemoved;

        public string DisplayName => "HID-compliant game controller";

        public int ButtonCount => 32;

        private static string ButtonFile => ConfigurationManager.AppSettings["RawGameControllerFile"];

        public ulong GetCurrentReading(bool[] buttonArray, GameControllerSwitchPosition[] switchArray, double[] axisArray)
        {
            var states = File.ReadAllText(ButtonFile).Where(c => !char.IsWhiteSpace(c)).ToArray();
            for (var i = 0; i < buttonArray.Length && i < states.Length; i++)
                buttonArray[i] = states[i] == '1';
            return (ulong)DateTime.UtcNow.Ticks;
        }
    }
}
