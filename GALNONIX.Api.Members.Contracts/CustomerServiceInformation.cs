/*
 * Collects customer service contact details as strings, plus three CustomerServiceAddress objects
 * for bill pay, mailing and visiting. Those addresses default to null, so readers must check them
 * before reading their lines. PlanOverviewSearchResult carries one of these for a group.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class CustomerServiceInformation
    {
        public string CareCoordinationPhone { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Tty { get; set; }
        public string TtyRelay { get; set; }
        public string TtyRelayDescription { get; set; }
        public string Hours { get; set; }
        public string ContactInstructions { get; set; }
        public string PaymentInstructions { get; set; }
        public CustomerServiceAddress BillPayAddress { get; set; }
        public string BillPayPhone { get; set; }
        public string NursePhoneDescription { get; set; }
        public string NursePhone { get; set; }
        public CustomerServiceAddress MailingAddress { get; set; }
        public CustomerServiceAddress VisitingAddress { get; set; }
        public string TechSupportEmail { get; set; }
        public string TechSupportPhone { get; set; }
    }
}
