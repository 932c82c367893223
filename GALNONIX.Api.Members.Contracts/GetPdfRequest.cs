/*
 * Identifies member, plan and group for a PDF; the length caps of 11, 3 and 8 apply only when
 * DataAnnotations validation runs, and null values pass them.
 */
using System.ComponentModel.DataAnnotations;

namespace GALNONIX.Api.Members.Contracts
{
    public class GetPdfRequest
    {
        [StringLength(11)]
        public string MemberNumber { get; set; }
        [StringLength(3)]
        public string Plan { get; set; }
        [StringLength(8)]
        public string Group { get; set; }
    }
}
