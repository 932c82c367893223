/*
 * Holds the friendly and technical messages for the error page. When the page loads, it records an
 * ErrorPageViewed analytics event that carries both messages as name/value pairs. Dependencies
 * come through IDependencyService, and the parameterless constructor wraps the default one.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public class ErrorPageViewModel : BaseNavBarViewModel
    {
        private string userFriendlyErrorMessage;

        public ErrorPageViewModel() : this(new DependencyServiceWrapper()) {}

        public ErrorPageViewModel(IDependencyService dependencyService) : base(dependencyService) {}

        public string UserFriendlyErrorMessage
        {
            get => userFriendlyErrorMessage;
            set => SetProperty(ref userFriendlyErrorMessage, value);
        }

        /// <summary>
        /// Plain auto-property with no change notification; in this class it is read only for the
        /// analytics event.
        /// </summary>
        public string TechnicalErrorMessage { get; set; }

        protected override Task CustomLoadAsync()
        {
            // Both messages are captured as they are at load time, so they must be assigned before
            // loading or they are tracked as null.
            this.dependencyService.Get<UserAnalytics>().Track(AnalyticsEvent.ErrorPageViewed, 
                (nameof(UserFriendlyErrorMessage), UserFriendlyErrorMessage), 
                (nameof(TechnicalErrorMessage), TechnicalErrorMessage));
            return Task.CompletedTask;
        }
    }
}
