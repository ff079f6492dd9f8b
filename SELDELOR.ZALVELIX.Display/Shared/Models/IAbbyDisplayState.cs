/*
 * The display's state as one record. The interface exposes only getters, and DisplayState
 * implements it with setters. Code holding the concrete type can fill it in, while readers of the
 * interface cannot change it through that interface.
 */
using System.Collections.Generic;

namespace SELDELOR.ZALVELIX.Display.Shared.Models
{
    /// <summary>
    /// What the display shows: the view manager puts it into the content region's context, and the views read it.
    /// </summary>
    public interface IAbbyDisplayState
    {
        DisplayMode DisplayMode { get; }
        DialogType DialogType { get; }
        DisplayContentType ContentType { get; }
        CaregiverEventType CaregiverEventType { get; }
        CaregiverOpenContentType CaregiverOpenContentType { get; }
        /// <summary>
        /// Content, ResidentName and DialogState are reference types and may be null; nothing here
        /// sets defaults.
        /// </summary>
        DisplayContent Content { get; }
        string ResidentName { get; }
        DialogState DialogState { get; }
    }

    public class DisplayState : IAbbyDisplayState
    {
        public DisplayMode DisplayMode { get; set; }
        public DialogType DialogType { get; set; }
        public DisplayContentType ContentType { get; set; }
        public CaregiverEventType CaregiverEventType { get; set; }
        public CaregiverOpenContentType CaregiverOpenContentType { get; set; }
        public DisplayContent Content { get; set; }
        public string ResidentName { get; set; }
        public DialogState DialogState { get; set; }
    }

    public class DisplayContent
    {
        public string BrowserUrl { get; set; }
        public IEnumerable<string> MediaFiles { get; set; }
        /// <summary>
        /// SensorValue is a plain int with no range checked here.
        /// </summary>
        public int SensorValue { get; set; }
        public string BlankPageUrl { get; set; }
    }

    public class DialogState
    {
        /// <summary>
        /// DialogState holds text only for the volume dialog, which is the one DialogType besides
        /// None.
        /// </summary>
        public VolumeDialogText VolumeDialogText { get; set; }
    }

    public class VolumeDialogText
    {
        public string MainHeading { get; set; }
    }
}
