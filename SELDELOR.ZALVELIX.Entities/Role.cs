/*
 * An id and description, linked to users through UserRole.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class Role
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
