using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SELDELOR.ZALVELIX.Display.Shared.Models
{
    /// <summary>
    /// The state engine's message to the display (FromStateEngineDisplay queue, JSON).
    /// </summary>
    public class ContentMessage
    {
        public DisplayContentType DisplayContentType { get; set; }
        public int SensorValue { get; set; }
        public SensorChangeType SensorChangeType { get; set; }
        public CaregiverContent CaregiverResidentContent { get; set; }
    }

    /// <summary>
    /// The resident content a caregiver asked for, handed to the page as it came.
    /// </summary>
    public class CaregiverContent
    {
        [JsonExtensionData]
        public Dictionary<string, JsonElement> Content { get; set; }
    }

    /// <summary>
    /// A message the page posts: {EventType, ResidentId, ContentId}.
    /// </summary>
    public class JavascriptEventMessage
    {
        public JavascriptEventType EventType { get; set; }
        public int ResidentId { get; set; }
        public int ContentId { get; set; }
    }

    /// <summary>
    /// What a page event means in caregiver mode, sent to the state engine with the event.
    /// </summary>
    public class CaregiverMessage
    {
        public int ResidentId { get; set; }
        public int ContentId { get; set; }
        public CaregiverEventType CaregiverEventType { get; set; }
        public CaregiverOpenContentType CaregiverOpenContentType { get; set; }
    }

    /// <summary>
    /// A URL handed to the page's script functions as a JSON object.
    /// </summary>
    public class UrlContainer
    {
        public string Url { get; set; }
    }
}
