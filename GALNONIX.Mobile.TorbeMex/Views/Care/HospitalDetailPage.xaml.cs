/*
 * Shows facility details, feeding the view model either an address request or a
 * number-and-directory request and loading data whenever the page appears.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HospitalDetailPage : BaseContentPage
    {
        public HospitalDetailPage (GetProviderByAddressRequest request)
        {
			InitializeComponent ();

			viewModel.Navigation = Navigation;

			viewModel.AddressRequest = request;

			// Both constructors mark the view model as a facility and differ only in which request
			// property they set.
			viewModel.IsFacility = true;

			// Appearing fires on every display, so LoadAsync reruns each time the page is shown
			// again.
			Appearing += async (s, e) =>
				{
					await viewModel.LoadAsync();
				};
		}

		public HospitalDetailPage(GetProviderByNumberAndDirectoryRequest request)
		{
			InitializeComponent();

			viewModel.Navigation = Navigation;

			viewModel.DirectoryRequest = request;

			viewModel.IsFacility = true;

			Appearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}
	}
}
