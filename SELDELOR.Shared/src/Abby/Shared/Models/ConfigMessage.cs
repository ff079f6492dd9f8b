using System.Collections.Generic;

namespace SELDELOR.Abby.Shared.Models
{
    /// <summary>
    /// The active configuration as the controller service uses it: which control fires which response, and how.
    /// </summary>
    public class ConfigMessage
    {
        public IEnumerable<ConfigDetailMessage> ConfigDetails { get; set; }
        public bool IsDisplayActive { get; set; }
        public string Description { get; set; }
    }
}
