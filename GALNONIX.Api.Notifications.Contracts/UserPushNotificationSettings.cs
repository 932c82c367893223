/*
 * Holds seven boolean switches, one per notification category, and each defaults to false until
 * set.
 */
namespace GALNONIX.Api.Notifications.Contracts
{
    public class UserPushNotificationSettings
    {
        public bool AskAQuestionResponse { get; set; }

        public bool ClaimUpdate { get; set; }

        public bool Eob { get; set; }

        public bool Letter { get; set; }

        public bool PlanDocument { get; set; }

        public bool CareGap { get; set; }

        public bool Marketing { get; set; }
    }
}
