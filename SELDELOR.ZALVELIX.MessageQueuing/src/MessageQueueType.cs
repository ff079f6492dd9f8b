namespace SELDELOR.ZALVELIX.MessageQueuing
{
    /// <summary>
    /// Each member names one private queue, .\private$\&lt;member name in lower case&gt;.
    /// </summary>
    public enum MessageQueueType
    {
        Control,
        Identity,
        Config,
        Display,
        RestartTrigger,
        Updater,
        UwbTagWatcher,
        UwbTagDisplayStatus,
        FromStateEngineDisplay,
        ToStateEngineDisplay
    }
}
