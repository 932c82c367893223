/*
 * Identifies a message by its number and the kind of identifier.
 */
namespace GALNONIX.Api.Notifications.Contracts
{
    public class MessageId
    {
        public int Id { get; set; }
        public IdType IdType { get; set; }
    }

    public enum IdType
    {
        NotificationMessage,
        ActionMessage,
        Notification = NotificationMessage,
        /// <summary>
        /// The explicit 2 follows ActionMessage (1), so AlphaCode is 3 and Numeric is 4.
        /// </summary>
        EaN = 2,
        AlphaCode,
        Numeric
    }
}
