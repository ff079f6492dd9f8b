/*
 * Carries a resident's id, names, gender and game difficulty level for API responses.
 */
namespace SELDELOR.ZALVELIX.API.Models
{
    public class ResidentModel
    {
        public int Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Gender { get; set; }

        public int GameDifficultyLevel { get; set; }
    }
}
