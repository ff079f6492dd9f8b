/*
 * Carries a key card id and whether that card read was simulated.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace SELDELOR.Abby.Shared.Models
{
    public class IdentityMessage
    {
        public int KeyCardId { get; set; }
        public bool IsSimulated { get; set; }
   
    }
}
