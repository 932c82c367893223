/*
 * Wraps a location view model: loads it on first appearance, relays its selection as text and
 * ZipCityState through Finished, and resets option highlighting on request.
 */
using System;
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using GALNONIX.Mobile.TorbeMex.ViewModels;
using GALNONIX.Api.Providers.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    public class LocationSearchPage : TextSearchPage
    {
        private readonly LocationSearchPageViewModel viewModel;
        public delegate void LocationSearchFinishedEventHandler(object sender, string selectedText, ZipCityState selectedZipCityState);
        public event LocationSearchFinishedEventHandler Finished;

        public LocationSearchPage()
        {
            viewModel = new LocationSearchPageViewModel();
            // Hands this page's navigation to the view model at construction.
            viewModel.Navigation = Navigation;

            viewModel.Finished += (object sender, TextSearchViewModel<ZipCityState> selected) =>
            {
                // A null selection reaches subscribers as null text and a null model.
                Finished?.Invoke(sender, selected?.Text, selected?.Model);
            };

            // Loading waits until the page first appears rather than running at construction.
            FirstAppearing += async (s, e) => await viewModel.LoadAsync();
            BindingContext = viewModel;
        }

        public void ClearSelection()
        {
            // There is nothing to clear before the options have loaded.
            if (viewModel.Options == null)
                return;

            foreach (TextSearchViewModel<ZipCityState> option in viewModel.Options)
                option.BackgroundColor = Color.Transparent;
        }
    }
}
