/*
 * Code-behind for the member registration form, which keeps its input and state in a view model.
 * The view model reloads each time the page appears. Leaving the member number field applies a
 * theme for that number. One of two legal agreement pages is shown modally, and its accept or
 * decline events set the terms-accepted flag. The register button validates the form, sends the
 * values to the registration service, records an analytics event, and on success moves to a
 * confirmation page.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.TorbeMex.ViewModels.Register;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Api.Letters.Contracts;


namespace GALNONIX.Mobile.TorbeMex.Views.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : BaseContentPage
    {
        /// <summary>
        /// Resolved once per page instance at construction, then reused for every registration
        /// attempt.
        /// </summary>
        private readonly IRegistrationService registrationService = DependencyService.Get<IRegistrationService>();
        /// <summary>
        /// Both agreement pages are created once and reused, so the event handlers attached in the
        /// constructor stay attached however often the pages are opened.
        /// </summary>
        private readonly LegalAgreementPage legalAgreementPage = new LegalAgreementPage();
        private readonly SytatoLegalAgreementPage sytatoLegalAgreementPage = new SytatoLegalAgreementPage();

        public RegisterPage()
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            viewModel.HeaderText = Title;

            // Both pages write the same IsTermsAccepted flag, so the latest accept or decline on
            // whichever page was shown is what gets sent as AgreementAccepted.
            legalAgreementPage.OnAccepted += (sender) => 
            {
                viewModel.IsTermsAccepted = true;
            };

            legalAgreementPage.OnDeclined += (sender) => 
            {
                viewModel.IsTermsAccepted = false;
            };

            sytatoLegalAgreementPage.OnAccepted += (sender) => 
            {
                viewModel.IsTermsAccepted = true;
            };

            sytatoLegalAgreementPage.OnDeclined += (sender) => 
            {
                viewModel.IsTermsAccepted = false;
            };

            // Runs on every appearance of the page, not only the first.
            this.Appearing += async (s, e) => await viewModel.LoadAsync();
        }

        //Register Button Clicked
        private async void OnRegisterClicked(object sender, EventArgs e)
        {
            // The loading state is turned off after the whole branch, whether validation fails,
            // the request reports an error or it succeeds.
            viewModel.IsLoading(true);

            if (viewModel.IsValid()) 
            {
                // The error is cleared before the request so an old message is not shown while it
                // runs; afterwards it is replaced by the result's message.
                viewModel.Error = null;
                Errorable<RegistrationResult> result = await registrationService.RegisterMemberAsync(new RegisterMemberRequest() 
                {
                    FirstName = viewModel.FirstName,
                    LastName = viewModel.LastName,
                    Email = viewModel.Email,
                    ConfirmEmail = viewModel.ConfirmEmail,
                    MemberNumber = viewModel.MemberNumber,
                    DateOfBirth = viewModel.Birthday,
                    Password = viewModel.Password,
                    ConfirmPassword = viewModel.ConfirmPassword,
                    AgreementAccepted = viewModel.IsTermsAccepted,
                    Brand = viewModel.Brand
                });

                viewModel.Error = result.UserFriendlyError;
                // A failed attempt logs the email, member number and error message; a successful
                // one logs a plain register event.
                if (Error.IsError(result))
                {
                    userAnalytics.Track(Shared.AnalyticsEvent.RegisterFailed, ("email", viewModel.Email), ("memberNumber", viewModel.MemberNumber), ("error", result.UserFriendlyError));
                }
                else
                {
                    userAnalytics.Track(Shared.AnalyticsEvent.Register);
                    await Navigation.AsyncPopAllTo(new RegistrationSuccessfulPage());
                }
            }
             
            viewModel.IsLoading(false);
        }

        private async void OnMemberNumberUnfocused(object sender, EventArgs e) 
        {
            viewModel.IsLoading(true);

            // The theme is picked for the member number once its field loses focus.
            await viewModel.SetMemberNumberTheme();

            viewModel.IsLoading(false);
        }

        private async void OnLegalAgreementClicked(object sender, EventArgs e) 
        {
            // IsSytato decides which agreement text is shown; both pages feed the same flag.
            if (viewModel.IsSytato) 
            {
                await ShowLegalAgreementModal(sytatoLegalAgreementPage);
            }
            else 
            {
                await ShowLegalAgreementModal(legalAgreementPage);
            }
        }

        private async Task ShowLegalAgreementModal(Page page) 
        {
            // The await only covers pushing the modal page; the user's choice comes back later
            // through the page's OnAccepted or OnDeclined event.
            await Navigation.PushModalAsync(page);
        }
    }
}
