/*
 * Hands the page's navigation and its two benefit stack layouts to the view model, then reloads
 * the view model's data whenever the page appears.
 */
using System;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.ViewModels.Benefits;
using Xamarin.Forms;
namespace GALNONIX.Mobile.TorbeMex.Views.Benefits
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BenefitsPage : BaseContentPage
	{
		public BenefitsPage()
		{
			// This must run before the assignments below, because it builds the named stack
			// layouts they pass on.
			InitializeComponent();
			viewModel.Navigation = Navigation;
            viewModel.GenericBenefitsStackLayout = genericBenefitsStackLayout;
            viewModel.IndividualAndFamilyBenefitsStackLayout = individualAndFamilyBenefitsStackLayout;
			
            // Appearing fires on every display of the page, so the data reloads each time, not
            // just once.
            Appearing += async (s, e) => 
            {
                await viewModel.LoadAsync();
            };
		}
	}
}
