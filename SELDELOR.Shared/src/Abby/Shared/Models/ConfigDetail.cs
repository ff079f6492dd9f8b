/*
 * Message shapes for a configuration detail. A detail points to its config by ConfigId and carries
 * a control style, whose short Id has the same type as the ControlStyleTypeId constants, and a
 * response type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELDELOR.Abby.Shared.Models
{
    public class ConfigDetailMessage
    {
        public int Id { get; set; }
        public int ConfigId { get; set; }
        public short ControlTypeId { get; set; }
        public ControlStyleTypeMessage ControlStyleType { get; set; }
        public ResponseTypeMessage ResponseType { get; set; }
    }

    public class ControlStyleTypeMessage
    {
        public short Id { get; set; }
        public bool IsIncremental { get; set; }
    }

    public class ResponseTypeMessage
    {
        public int Id { get; set; }
    }
}
