using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELDELOR.Tests.ApiClient;
using SELDELOR.Tests.MessageQueuing;
using Xunit;

namespace SELDELOR.Tests.ControllerService
{
    /// <summary>
    /// One ControllerService, as the service host creates it, over the HID controller stand-in: each test writes the
    /// controller's button file and reads what the service sends. The display is made active, with the active
    /// configuration of the hosted API (button 3 is a momentary button that fires when pressed) at the start of each test.
    /// </summary>
    public class ControllerServiceTests
    {
        private const string Control = @"private$\control";
        private const string Identity = @"private$\identity";
        private const string ButtonFile = "/tmp/seldelor-tests/buttons";
        private static readonly Lazy<object> Service = new Lazy<object>(() =>
        {
            Hosts.ResetLocalApi();
            Hosts.LocalApiSql("INSERT INTO PhidgetTypes (Id, Description) VALUES (1, 'Button'); INSERT INTO Phidgets (Id, PhidgetTypeId, Description) VALUES (3, 1, 'Button 3');" +
                              "INSERT INTO PhidgetStyleTypes (Id, Description, IsIncremental) VALUES (2, 'Momentary', 0);" +
                              "INSERT INTO ResponseTypes (Id, ResponseTypeCategoryId, Description, IsRandom, IsRotational) VALUES (1, 2, 'Music', 0, 1);" +
                              "INSERT INTO Configs (Id, Description, IsActive, IsActiveEventLog) VALUES (1, 'Day', 1, 0);" +
                              "INSERT INTO ConfigDetails (ConfigId, PhidgetId, PhidgetStyleTypeId, ResponseTypeId, Description) VALUES (1, 3, 2, 1, 'Play music');");
            Directory.CreateDirectory(Path.GetDirectoryName(ButtonFile));
            File.WriteAllText(ButtonFile, new string('0', 32));
            var type = Type.GetType("SELDELOR.Abby.ControllerService.ControllerService, SELDELOR.Abby.ControllerService");
            return Activator.CreateInstance(type, true);
        });

        /// <summary>
        /// A display that became active: the service loads the active configuration and starts polling.
        /// </summary>
        private static void ActivateDisplay()
        {
            _ = Service.Value;
            Broker.Publish(@"private$\display", "{\"IsActive\":true}");
            System.Threading.Thread.Sleep(2500);
        }

        /// <summary>
        /// Sets the buttons (1-based numbers) that are down, waits for a few polls and returns what the service sent.
        /// </summary>
        private static (string[] control, string[] identity) Press(params int[] buttons)
        {
            Broker.Purge(Control);
            Broker.Purge(Identity);
            File.WriteAllText(ButtonFile, new string(Enumerable.Range(1, 32).Select(b => buttons.Contains(b) ? '1' : '0').ToArray()));
            System.Threading.Thread.Sleep(800);
            var control = Enumerable.Range(0, 10).Select(_ => Broker.Take(Control)).TakeWhile(b => b != null).ToArray();
            var identity = Enumerable.Range(0, 10).Select(_ => Broker.Take(Identity)).TakeWhile(b => b != null).ToArray();
            return (control, identity);
        }

        [Fact]
        public void Service_SendsAControlMessagePerPressWithTheRotatingStepAndAnIdentityMessageForTheKeyCard()
        {
            var steps = new[] { 200, 400, 600, 800, 999, 200 };
            Press();
            ActivateDisplay();

            var first = JObject.Parse(Press(4).control.Single());
            Assert.Empty(Press().control);
            var second = JObject.Parse(Press(4).control.Single());

            Assert.Equal((3, 3), ((int)first["Item1"], (int)second["Item1"]));
            Assert.Equal(steps[Array.IndexOf(steps, (int)first["Item2"]) + 1], (int)second["Item2"]);
            Press();
            var keyCard = Press(1, 15, 30);

            Assert.Empty(keyCard.control);
            Assert.Equal(new[] { "{\"KeyCardId\":32769,\"IsSimulated\":false}" }, keyCard.identity);
            Assert.Equal(new[] { "{\"KeyCardId\":0,\"IsSimulated\":false}" }, Press().identity);
        }

        [Fact]
        public void Service_FiresToggleOnEveryChangePressOnPressReleaseOnReleaseAndNothingForTwoButtonsAtOnce()
        {
            Press();
            ActivateDisplay();
            Broker.Publish(@"private$\config", "{\"IsDisplayActive\":true,\"ConfigDetails\":[" +
                "{\"ControlTypeId\":3,\"ControlStyleType\":{\"Id\":1},\"ResponseType\":{\"Id\":1}}," +
                "{\"ControlTypeId\":4,\"ControlStyleType\":{\"Id\":2},\"ResponseType\":{\"Id\":1}}," +
                "{\"ControlTypeId\":5,\"ControlStyleType\":{\"Id\":3},\"ResponseType\":{\"Id\":1}}]}");
            System.Threading.Thread.Sleep(500);

            Assert.Single(Press(4).control);    // toggle (button index 3) on
            Assert.Single(Press().control);     // toggle off
            Assert.Single(Press(5).control);    // press fires on press (index 4)
            Assert.Empty(Press().control);      // ... not on release
            Assert.Empty(Press(6).control);     // release (index 5) does not fire on press
            Assert.Single(Press().control);     // ... but on release
            Assert.Empty(Press(4, 5).control);  // two buttons changed at once: nothing
        }
    }
}
