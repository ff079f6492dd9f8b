/*
 * A message text; IsExecuteRandom is nullable, so it may be left unset.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class AmbientInvitation
    {
        public int Id { get; set; }
        public string Message { get; set; }
        public bool? IsExecuteRandom { get; set; }
    }
}
