using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views
{
	/// <summary>
	/// A modal list to pick one option from; the page that derives from it sets a PickerPageViewModel as its BindingContext.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PickerPage : BaseContentPage
	{
		public PickerPage()
		{
			InitializeComponent();
		}
	}
}
