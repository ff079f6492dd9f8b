using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELDELOR.ZALVELIX.Entities
{
    public class Resident
    {
        /// <summary>
        /// The cloud's id of the resident: the media sync keeps it, so it is not generated here.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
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
