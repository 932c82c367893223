/*
 * Process-wide event hub: any code can announce a new unread item for the home or activity area
 * through the shared Current instance, and listeners subscribe to that same instance.
 */
using System;
using GALNONIX.Mobile.TorbeMex.Services;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public class GlobalResourcesHelper
    {
        public static GlobalResourcesHelper Current = new GlobalResourcesHelper();

        public event EventHandler NewUnreadHomeItem;
        public event EventHandler NewUnreadActivityItem;

        public void InvokeNewUnreadHomeItem()
        {
            // The null-conditional call does nothing when no handler is attached; the event args
            // are passed as null.
            NewUnreadHomeItem?.Invoke(this, null);
        }

        public void InvokeNewUnreadActivityItem()
        {
            NewUnreadActivityItem?.Invoke(this, null);
        }
    }
}
