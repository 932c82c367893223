/*
 * Sets up the page confirming a PCP change: it passes the navigation, title, provider name and
 * effective date to its view model, then reloads the view model each time the page appears.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using GALNONIX.Mobile.Shared.Controls;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePcpConfirmationPage : BaseContentPage
    {
	    public ChangePcpConfirmationPage(string pcpName, string effectiveDate)
		{
			InitializeComponent();

			viewModel.Navigation = Navigation;
			viewModel.HeaderText = Title;
            viewModel.PcpName = pcpName;
            viewModel.EffectiveDate = effectiveDate;

			// Because this is hooked to Appearing rather than run once, returning to the page
			// triggers LoadAsync again.
			Appearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}
    }
}
