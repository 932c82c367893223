/*
 * Builds the dental page, gives the inherited view model this page's Navigation, and runs its
 * LoadAsync when FirstAppearing fires.
 */
using System;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class DentalPage : BaseContentPage
	{
		public DentalPage ()
		{
			InitializeComponent ();
			viewModel.Navigation = Navigation;
			FirstAppearing += async (s, e) => await viewModel.LoadAsync ();
		}
	}
}
