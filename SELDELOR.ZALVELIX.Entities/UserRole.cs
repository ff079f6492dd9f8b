/*
 * Joins one user to one role, each by id and navigation property.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class UserRole
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int RoleId { get; set; }
        public User User { get; set; }
        public Role Role { get; set; }
    }
}
