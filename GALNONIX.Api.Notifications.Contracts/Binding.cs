/*
 * Pairs a device address with the push service it is registered under.
 */
namespace GALNONIX.Api.Notifications.Contracts
{
    public class Binding
    {
        public string Address { get; set; }
        public BindingType BindingType { get; set; }
    }

    public enum BindingType
    {
        Apn,
        Fcm,
        /// <summary>
        /// Aliases share values: Apns equals Apn, while Firebase and Gcm equal Fcm.
        /// </summary>
        Apns = Apn,
        Firebase = Fcm,
        Gcm = Fcm
    }
}
