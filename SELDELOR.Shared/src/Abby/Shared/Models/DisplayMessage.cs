/*
 * Reports whether a display is active and which version it shows.
 */
namespace SELDELOR.Abby.Shared.Models
{
    public class DisplayMessage
    {
        public bool IsActive { get; set; }
        public string DisplayVersion { get; set; }
    }
}
