/*
 * A username and password pair; roles come through UserRole.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class User
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
