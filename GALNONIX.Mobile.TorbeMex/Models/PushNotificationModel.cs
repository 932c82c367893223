/*
 * Plain data holder for a push notification's title, body, user id, action details, a conversion
 * value and a CameFromBackground flag.
 */
namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class PushNotificationModel
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public string UserId { get; set; }
        public string ActionType { get; set; }
        public string ActionKey { get; set; }
        public string ActionLink { get; set; }
        public string ActionKeyConversion { get; set; }
        public bool CameFromBackground { get; set; }
    }
}
