/*
 * Holds one detail row of a config: ids for its config, Phidget, style type and response type,
 * each with a matching reference property, plus free-text description and location.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class ConfigDetail
    {
        public int Id { get; set; }
        public int ConfigId { get; set; }
        public int PhidgetId { get; set; }
        /// <summary>
        /// Nullable, so a detail may point to no Phidget output at all.
        /// </summary>
        public int? PhidgetOutputId { get; set; }
        public int PhidgetStyleTypeId { get; set; }
        public int ResponseTypeId { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public Phidget Phidget { get; set; }
        public PhidgetOutput PhidgetOutput { get; set; }
        public PhidgetStyleType PhidgetStyleType { get; set; }
        public ResponseType ResponseType { get; set; }
    }
}
