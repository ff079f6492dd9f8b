namespace SELDELOR.ZALVELIX.Shared.Models
{
    /// <summary>
    /// The update installer's progress, sent to the Update Reporter on the Updater queue.
    /// </summary>
    public class SystemRestarterMessage
    {
        public string Text { get; set; }
        public bool IsError { get; set; }
        public bool IsComplete { get; set; }
    }
}
