/*
 * Checks the JSON that passes between the state engine, the display and its page: how media paths
 * become URLs, how a ContentMessage is read with the display's options, and how page-event and
 * caregiver messages serialize. System.Text.Json is used with the same case-insensitive,
 * field-including options the display reads its queue with.
 */
using System.Text.Json;
using SELDELOR.ZALVELIX.Display.Shared.Models;
using SELDELOR.ZALVELIX.Display.StateEngine.Extensions;
using Xunit;

namespace SELDELOR.Tests.Display
{
    public class DisplayMessagesTests
    {
        /// <summary>
        /// The options the display's ContentViewModel reads its queue with.
        /// </summary>
        private static readonly JsonSerializerOptions DisplayOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, IncludeFields = true };

        /// <summary>
        /// A local path becomes a file URL with its spaces percent-encoded, as in Moon River
        /// becoming Moon%20River, while an http URL comes back unchanged.
        /// </summary>
        [Theory]
        [InlineData("/_aatabbymedia/SharedLibrary/Music/Moon River.mp3", "file:///_aatabbymedia/SharedLibrary/Music/Moon%20River.mp3")]
        [InlineData("http://127.0.0.1:8094/api/audio/file/1/resident/0", "http://127.0.0.1:8094/api/audio/file/1/resident/0")]
        public void ToUrl_GivesTheUrlTheBrowserLoadsTheMediaFrom(string path, string url)
        {
            Assert.Equal(url, path.ToUrl());
        }

        [Fact]
        public void ContentMessage_FromTheStateEngineQueue_IsReadWithTheDisplaysOptionsAndHandsTheCaregiverContentOnAsItCame()
        {
            const string content = "{\"residentId\":12,\"name\":\"Ada Moore\",\"media\":[{\"id\":103,\"title\":\"Wedding day\"}]}";
            // The input mixes camelCase and PascalCase names; PropertyNameCaseInsensitive lets
            // both bind, so displayContentType 3 reads as NavigationOverlay and SensorChangeType 1
            // reads as Decrease.
            var message = JsonSerializer.Deserialize<ContentMessage>("{\"displayContentType\":3,\"SensorValue\":600,\"SensorChangeType\":1,\"CaregiverResidentContent\":" + content + "}", DisplayOptions);

            Assert.Equal((DisplayContentType.NavigationOverlay, 600, SensorChangeType.Decrease), (message.DisplayContentType, message.SensorValue, message.SensorChangeType));
            // What LoadCaregiverResidentContent hands to the page's loadResidentContent.
            Assert.Equal(content, JsonSerializer.Serialize(message.CaregiverResidentContent, DisplayOptions));
        }

        [Fact]
        public void PageEventAndCaregiverMessage_TravelAsPascalCaseJsonWithNumericEnums()
        {
            // This is serialized with default options, so property names stay PascalCase as
            // declared and enums are written as numbers, for example CaregiverMedia as 8.
            var json = JsonSerializer.Serialize(new { JavascriptEventMessage = new JavascriptEventMessage { EventType = JavascriptEventType.CaregiverMedia, ResidentId = 12, ContentId = 103 },
                CaregiverMessage = new CaregiverMessage { ResidentId = 12, ContentId = 103, CaregiverEventType = CaregiverEventType.OpenContent, CaregiverOpenContentType = CaregiverOpenContentType.CaregiverMedia } });

            Assert.Equal("{\"JavascriptEventMessage\":{\"EventType\":8,\"ResidentId\":12,\"ContentId\":103},\"CaregiverMessage\":{\"ResidentId\":12,\"ContentId\":103,\"CaregiverEventType\":3,\"CaregiverOpenContentType\":3}}", json);
            // Reading goes the other way with the display's options, and EventType 6 binds to
            // RequestCaregiverResident.
            var page = JsonSerializer.Deserialize<JavascriptEventMessage>("{\"EventType\":6,\"ResidentId\":12,\"ContentId\":0}", DisplayOptions);
            Assert.Equal(JavascriptEventType.RequestCaregiverResident, page.EventType);
        }
    }
}
