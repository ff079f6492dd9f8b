/*
 * Resident data passed between parts of the program, carrying both an Id and a KeyCardId.
 * ProfilePicture is a string here, while the Resident entity stores it as bytes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace SELDELOR.Abby.Shared.Models
{
    public class ResidentMessage
    {
        public int Id { get; set; }
        public int KeyCardId { get; set; }
        public bool IsInvalid { get; set; }
        public string Name { get; set; }
        public byte GameDifficultyLevel { get; set; }
        public int LanguageId { get; set; }
        public string ProfilePicture { get; set; }
        public bool IsSimulated { get; set; }
        public string UWBTagId { get; set; }
    }
}
