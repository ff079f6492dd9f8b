using System;

namespace SELDELOR.ZALVELIX.Entities
{
    public class Resident
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public int? LanguageId { get; set; }
        public int? BluetoothBeaconId { get; set; }
        public string UWBTagId { get; set; }
        public int GameDifficultyLevel { get; set; }
        public byte[] ProfilePicture { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateUpdated { get; set; }
    }
}
