namespace SELDELOR.ZALVELIX.Shared
{
    /// <summary>
    /// Requests sent on the RestartTrigger queue; a request's text is the member's name.
    /// </summary>
    public enum SystemRestartOperation
    {
        ReporterRequestRestart
    }
}
