using System.Collections.Generic;

namespace SELDELOR.ZALVELIX.ApiClient.Models
{
    /// <summary>
    /// A configuration of the local API with its details (api/Configs/active/details).
    /// </summary>
    public class Config
    {
        public string Description { get; set; }
        public IEnumerable<ConfigDetail> ConfigDetails { get; set; }
    }

    /// <summary>
    /// One control of a configuration: the Phidget's id is the control's button index.
    /// </summary>
    public class ConfigDetail
    {
        public Phidget Phidget { get; set; }
        public PhidgetStyleType PhidgetStyleType { get; set; }
        public ResponseType ResponseType { get; set; }
    }

    public class Phidget
    {
        public short Id { get; set; }
    }

    public class PhidgetStyleType
    {
        public short Id { get; set; }
        public bool IsIncremental { get; set; }
    }

    public class ResponseType
    {
        public int Id { get; set; }
    }
}
