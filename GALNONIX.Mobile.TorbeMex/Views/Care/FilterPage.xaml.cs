/*
 * Connects a filter page to its view model: the constructor passes the search flags and language
 * choices into the view model, forwards the view model's Finished event to the page's own
 * subscribers, and loads data whenever the page appears.
 */
using System;
using System.Collections.Generic;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using GALNONIX.Mobile.Shared.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : BaseContentPage
    {
        public event FilterPageViewModel.FilterFinishedEventHandler Finished;

        /// <summary>
        /// Defaults to all flags false and an empty language list.
        /// </summary>
        public FilterPage() : this(false, false, false, new List<string>())
        {
        }

        public FilterPage(bool isFacilitySearch, bool isDistanceSearch, bool showTierOneOption, List<string> languages)
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;

            viewModel.IsFacilitySearch = isFacilitySearch;
            viewModel.IsDistanceSearch = isDistanceSearch;
            viewModel.ShowTierOneOption = showTierOneOption;
            // The list is copied, so later changes to the caller's list do not reach the view
            // model.
            viewModel.Languages = new System.Collections.ObjectModel.ObservableCollection<string>(languages);

            // Forwards the original sender and arguments unchanged.
            viewModel.Finished += (s, m) =>
            {
                Finished?.Invoke(s, m);
            };

            // Appearing fires on every appearance, so returning to the page reloads.
            Appearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }
    }
}
