/*
 * Gives the view model this page's navigation, then reloads its data every time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BillPayPage : BaseContentPage
	{
		public BillPayPage()
		{
			InitializeComponent();
			viewModel.Navigation = this.Navigation;

			// Runs on every appearance, so coming back to this page reloads its data again.
			this.Appearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}
	}
}
