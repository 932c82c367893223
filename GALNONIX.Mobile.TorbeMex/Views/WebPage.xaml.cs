/*
 * Code-behind for a page that fills its view model with the URL, message, title and header,
 * back-icon and footer flags, then loads when FirstAppearing fires.
 */
using System;
using GALNONIX.Mobile.TorbeMex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebPage : BaseContentPage
	{
		public WebPage(string url, string message = null, string title = null)
		{
			InitializeComponent();

			viewModel.Navigation = Navigation;
			// A null title falls back to the page's own Title, which InitializeComponent may have
			// set from the XAML above.
			viewModel.HeaderText = title ?? Title;
			viewModel.Url = url;
			viewModel.Message = message;
			viewModel.ShowHeader = true;
			viewModel.ShowBackIcon = true;
			viewModel.ShowFooter = true;

			FirstAppearing += async (sender, e) => await viewModel.LoadAsync();
		}
	}
}
