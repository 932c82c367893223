/*
 * Hosts a web view whose back handling walks the web view's history first and pops the page only
 * when no earlier web page remains; the tapped nav element and hardware back button share this
 * rule.
 */
using System;
using GALNONIX.Mobile.TorbeMex.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveWellPage : BaseContentPage
    {
        public LiveWellPage()
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;

            LiveWellWebViewNav.GestureRecognizers.Add(new TapGestureRecognizer {Command = new Command(() => WebView_OnBackClicked())});
            // Runs on every appearance, so returning to this page reloads the view model.
            Appearing += async (s, e) => await viewModel.LoadAsync();
        }

        private void WebView_OnBackClicked()
        {
            if (LiveWellWebView.CanGoBack) LiveWellWebView.GoBack();
            else Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            if (LiveWellWebView.CanGoBack)
            {
                LiveWellWebView.GoBack();
                return true;
            }

            Navigation.PopAsync();
            // Returning true marks the press handled, so the default pop doesn't run a second
            // time.
            return true;
        }
    }
}
