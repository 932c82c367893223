/*
 * Hospitals list page: hands its view model this page's navigation, then loads the view model on
 * FirstAppearing.
 */
namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HospitalsPage : BaseContentPage
	{
		public HospitalsPage()
		{
			this.InitializeComponent();
			this.viewModel.Navigation = this.Navigation;
			this.FirstAppearing += async (s, e) => await this.viewModel.LoadAsync();
		}
	}
}
