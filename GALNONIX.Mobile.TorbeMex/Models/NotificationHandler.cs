/*
 * Declares a callback signature that receives a MessageActionModel and returns nothing.
 */
namespace GALNONIX.Mobile.TorbeMex.Models
{
    public delegate void NotificationHandler(MessageActionModel notification);
}
