/*
 * Exposes one bindable URL for the Live Well page, set to a fixed address in the constructor.
 */
namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class LiveWellPageViewModel : BaseNavBarViewModel
    {
      private string url;
      public string Url
        {
            get => this.url;
            set => SetProperty(ref this.url, value);
        }

      public LiveWellPageViewModel()
      {
        Url = "https://healthplan.example/live-well/";
      }
    }
}
