/*
 * Shows a web view page where tapping the nav element steps back through the web view's history or
 * pops the page once there is none, and loads the view model asynchronously whenever the page
 * appears.
 */
using System;
using GALNONIX.Mobile.TorbeMex.Controls;
using GALNONIX.Mobile.TorbeMex.ViewModels.MDLive;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.MDLive
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MDLivePage : BaseContentPage
	{
	    public MDLivePage()
		{
			InitializeComponent();

            this.viewModel.Navigation = Navigation;

            MDLiveWebViewNav.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                // Whenever the button is clicked, the WebView_OnBackClicked method will execute. This is specified by the "Command" property
                Command = new Command(() =>
                {
                    WebView_OnBackClicked();
                })
            });


            // Appearing fires on every return to this page, so the load repeats each time.
            this.Appearing += async (s, e) =>
            {
                await this.viewModel.LoadAsync();
            };

        }

        private void WebView_OnBackClicked()
        {
            // The page closes only when the web view has no history left.
            if (MDLiveWebView.CanGoBack)
                MDLiveWebView.GoBack();
            else
                Navigation.PopAsync();
        }
    }
}
