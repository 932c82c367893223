/*
 * Base page that enables the iOS safe area, hides the navigation bar, and splits Appearing into
 * two events. On the first appearance it records a navigation analytics event with the page title
 * and raises FirstAppearing; later appearances raise SubsequentAppearing.
 */
using System;
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace GALNONIX.Mobile.TorbeMex.Views
{
    public class BaseContentPage : ContentPage
    {
        public bool HasAppearedBefore { get; private set; }

        public event EventHandler FirstAppearing;

        protected readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();

        public BaseContentPage()
        {
            this.On<iOS>().SetUseSafeArea(true);
            this.HasNavigationBar = false;

            this.Appearing += (sender, args) =>
            {
                // The flag is set on the first pass, so each later Appearing goes to
                // SubsequentAppearing.
                if (this.HasAppearedBefore)
                {
                    this.SubsequentAppearing?.Invoke(sender, args);
                }
                else
                {
                    this.HasAppearedBefore = true;

                    // Title is read at first appearance, so a title set after construction is
                    // still tracked.
                    this.userAnalytics.Track(AnalyticsEvent.Navigation, ("title", this.Title));
                    this.FirstAppearing?.Invoke(sender, args);
                }
            };
        }

        public event EventHandler SubsequentAppearing;

        /// <summary>
        /// Set-only; it writes the NavigationPage attached property on this page.
        /// </summary>
        public bool HasNavigationBar
        {
            set
            {
                Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, value);
            }
        }
    }
}
