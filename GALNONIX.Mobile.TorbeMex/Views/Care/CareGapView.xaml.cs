/*
 * Shows one care gap as a tappable block and routes a tap to the most specific action it has. The
 * constructor fills the title, an optional due date and optional details. Tapped then opens the
 * gap's URL, dials its phone, opens the member's doctor detail page when HasPcp is true, or falls
 * back to the doctors list.
 */
using System;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.Shared.Helpers;
using Validation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CareGapView : ContentView
	{
        readonly CareGap careGap;
        readonly MobileMember mobileMember;

        public CareGapView (CareGap careGap, MobileMember mobileMember)
        {
            // Both checks run before InitializeComponent, so a null argument throws before any
            // controls are built.
            Requires.NotNull(careGap, nameof(careGap));
            Requires.NotNull(mobileMember, nameof(mobileMember));
            
			InitializeComponent ();

            this.careGap = careGap;
            this.mobileMember = mobileMember;

            title.Text = careGap.Title;
            date.IsVisible = (careGap.ServiceNeededByDate != null);
            date.Text = "by " + careGap.ServiceNeededByDate?.ToString("MMM dd, yyyy");
            details.IsVisible = careGap.Details != null;
            details.Text = careGap.Details;
		}

        /// <summary>
        /// Url takes priority over Phone when both are set; PushAsync is not awaited.
        /// </summary>
        void Tapped(object sender, EventArgs e)
        {
            // Open a URL
            if (careGap.Url != null)
                DependencyService.Get<Launcher>().Browse(careGap.Url);
            // Call a phone number
            else if (careGap.Phone != null)
                DependencyService.Get<Launcher>().Call(careGap.Phone);
            // Show doctors
            else if (mobileMember.HasPcp())
                Navigation.PushAsync(new DoctorDetailPage(mobileMember.GetPcpRequest(), null));
            else Navigation.PushAsync(new DoctorsPage(null));
        }
	}
}
