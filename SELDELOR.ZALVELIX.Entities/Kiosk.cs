/*
 * A kiosk's identity and settings: a name, several optional numbers, a facility, an access token
 * with a nullable expiry, and its tag id rows in KioskTagIds.
 */
using System;
using System.Collections.Generic;

namespace SELDELOR.ZALVELIX.Entities
{
    public class Kiosk
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? KioskId { get; set; }
        public int? LanguageId { get; set; }
        public int? Identifier { get; set; }
        public int? HubSerialNumber { get; set; }
        public string Facility { get; set; }
        public string AccessToken { get; set; }
        public DateTime? TokenExpiryDate { get; set; }
        public ICollection<KioskTagId> KioskTagIds { get; set; }
    }
}
