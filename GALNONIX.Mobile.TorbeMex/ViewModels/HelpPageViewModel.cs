/*
 * Help page model with nothing to fetch, so loading completes at once.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public class HelpPageViewModel : BaseNavBarViewModel
    {

        protected override Task CustomLoadAsync()
        {
            return Task.CompletedTask;
        }
    }
}
