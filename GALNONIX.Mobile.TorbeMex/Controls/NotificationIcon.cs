/*
 * Shows a bell icon whose proportional bounds of 0,0,1,1 with all flags make the image fill the
 * whole layout.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
    public class NotificationIcon : AbsoluteLayout
    {
        public NotificationIcon()
        {
            var img = new Image()
            {
                Source = "Icons/ic_bell.png"
            };
            SetLayoutBounds(img, new Rectangle(0, 0, 1, 1));
            SetLayoutFlags(img, AbsoluteLayoutFlags.All);
            Children.Add(img);
        }
    }
}
