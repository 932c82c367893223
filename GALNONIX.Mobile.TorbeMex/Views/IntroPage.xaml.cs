/*
 * Builds the intro page from compiled XAML, then gives its view model this page's navigation and
 * preloads the web view's image assets.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class IntroPage : BaseContentPage
	{
		public IntroPage ()
		{
			this.InitializeComponent();

			this.viewModel.Navigation = Navigation;
			this.webViewImage.PreloadAssets(GALNONIX.Mobile.TorbeMex.ViewModels.IntroPageViewModel.WebViewImageAssets);
		}
	}
}
