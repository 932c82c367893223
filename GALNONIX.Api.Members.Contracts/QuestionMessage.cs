/*
 * One question message with sender, category, department and team routing fields, a timestamp, the
 * text, and read and resolved flags.
 */
using System;

namespace GALNONIX.Api.Members.Contracts
{
    public class QuestionMessage
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Category { get; set; }
        public string Department { get; set; }
        public string Team { get; set; }
        public DateTime Date { get; set; }
        public string Message { get; set; }
        public bool IsRead { get; set; }
        public bool IsResolved { get; set; }
    }
}
