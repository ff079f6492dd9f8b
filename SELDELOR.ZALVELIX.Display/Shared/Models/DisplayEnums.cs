namespace SELDELOR.ZALVELIX.Display.Shared.Models
{
    public enum DisplayMode
    {
        Screensaver,
        Resident,
        Caregiver
    }

    public enum DialogType
    {
        None,
        Volume
    }

    public enum DisplayContentType
    {
        ActivityArticle,
        Random,
        Search,
        NavigationOverlay,
        Community,
        About,
        Caregiver
    }

    public enum SensorChangeType
    {
        Increase,
        Decrease
    }

    public enum CaregiverEventType
    {
        None,
        Activate,
        ResidentRequest,
        OpenContent
    }

    public enum CaregiverOpenContentType
    {
        None,
        CaregiverArticle,
        CaregiverBrowserPage,
        CaregiverMedia,
        SearchMedia
    }

    /// <summary>
    /// What the page reports through its JavaScript messages.
    /// </summary>
    public enum JavascriptEventType
    {
        ReloadRequest,
        DebugRequest,
        Caregiver,
        ContentClosed,
        Resident,
        ShowCaregiverContentSplash,
        RequestCaregiverResident,
        CaregiverArticle,
        CaregiverMedia,
        SearchMedia,
        CaregiverBrowserPage
    }

    /// <summary>
    /// The outcome kinds of a state engine step (ProcessResult); none is named by the code yet.
    /// </summary>
    public enum ProcessResultType
    {
    }
}
