/*
 * Hands Url to Launcher.Browse as soon as the page loads and again each time OnView runs; Message
 * falls back to "View in Browser" when unset.
 */
using GALNONIX.Mobile.Shared.Services;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public class WebPageViewModel : BaseNavBarViewModel
    {
        private string message;

        public WebPageViewModel() : this(new DependencyServiceWrapper())
        {
        }

        public WebPageViewModel(IDependencyService dependencyService) : base(dependencyService) { }

        /// <summary>
        /// Must be set before loading, since CustomLoadAsync browses to it straight away.
        /// </summary>
        public string Url { get; set; }

        public string Message
        {
            get { return message ?? "View in Browser"; }
            set { SetProperty(ref message, value); }
        }

        public virtual ICommand OnView => new Command<object>(sender =>
        {
            dependencyService.Get<GALNONIX.Mobile.Shared.Helpers.Launcher>().Browse(Url);
        });

        protected override Task CustomLoadAsync()
        {
            dependencyService.Get<GALNONIX.Mobile.Shared.Helpers.Launcher>().Browse(Url);
            return Task.CompletedTask;
        }
    }
}
