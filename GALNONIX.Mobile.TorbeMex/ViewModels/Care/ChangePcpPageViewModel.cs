/*
 * Collects an effective date for a primary care provider change, validates it and submits the
 * change for the active member through the member details service. The session's email, active
 * member number and access token are read once at construction. MemberNumber, PcpNumber and
 * PcpName are plain bindable properties that are set from outside. Submitting runs IsValid, takes
 * the active member's first and last name from the session and sends the request. It then either
 * records an analytics failure or pushes the confirmation page with the provider name and a short
 * date string.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class ChangePcpPageViewModel : BaseNavBarFormViewModel
    {
        readonly UserAnalytics userAnalytics;
        private readonly IMemberDetailsService memberDetailsService;
        private readonly Session session;
        private readonly string currentEmail; 
        private readonly string activeMemberNumber; 
              private readonly string accessToken;

        private string memberNumber;
        private string pcpNumber;
        private string pcpName;

        public ChangePcpPageViewModel() : this(new DependencyServiceWrapper()) { }

        public ChangePcpPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            this.userAnalytics = dependencyService.Get<UserAnalytics>();
            this.memberDetailsService = dependencyService.Get<IMemberDetailsService>();
            this.session = dependencyService.Get<Session>();
            // These values are captured once at construction, so later session changes do not
            // reach this view model. The null-conditional gives null when the dependency service
            // returns no Session.
            this.currentEmail = dependencyService.Get<Session>()?.CurrentEmail;
            this.activeMemberNumber = dependencyService.Get<Session>()?.ActiveMemberNumber;
            this.accessToken = dependencyService.Get<Session>()?.AccessToken;

            ShowBackIcon = true;
            HeaderText = "Primary Care";
        }

        /// <summary>
        /// Defaults to today, which passes validation. The setter revalidates on every assignment,
        /// so the error text follows the picker.
        /// </summary>
        DateTime effectiveDate = DateTime.Today;
        public DateTime EffectiveDate
        {
            get => effectiveDate;
            set
            {
                SetProperty(ref effectiveDate, value);
                ValidateEffectiveDate();
            }
        } 

        public string MemberNumber
        {
            get => memberNumber;
            set => SetProperty(ref memberNumber, value);
        }

        public string PcpNumber
        {
            get => pcpNumber;
            set => SetProperty(ref pcpNumber, value);
        }

        public string PcpName
        {
            get => pcpName;
            set => SetProperty(ref pcpName, value);
        }
        /// <summary>
        /// DateTime.MinValue counts as no date. A day before today is rejected, and anything else
        /// clears the error. Since DateTime.Today is midnight, any time on the current day passes,
        /// while yesterday fails.
        /// </summary>
        private void ValidateEffectiveDate()
        {
            if (EffectiveDate == DateTime.MinValue)
            {
                EffectiveDateValidationError = "Effective Date is invalid.";
            }
            else if (EffectiveDate < DateTime.Today)
            {
                EffectiveDateValidationError = "Effective Date must be today or later.";
            }
            else
            {
                EffectiveDateValidationError = null;
            }
        }

        private string effectiveDateValidationError;
        public string EffectiveDateValidationError
        {
            get => effectiveDateValidationError;
            set => SetProperty(ref effectiveDateValidationError, value);
        }

        public override bool IsValid()
        {
            // Revalidates before answering, so the result does not depend on whether the
            // EffectiveDate setter has run.
            this.ValidateEffectiveDate();
        
            return string.IsNullOrWhiteSpace(EffectiveDateValidationError);
        }

        public ICommand OnSubmitClicked
        {
            get
            {
                return new Command(async () =>
                {
                    // Loading is switched on first and has to be switched off before every exit,
                    // which is why the invalid branch resets it before returning.
                    this.IsLoading(true);
                    this.Error = null;
                    if (!this.IsValid())
                    {
                        this.IsLoading(false);
                        return;
                    }

                    // The active member is matched on each entry value's Number. Only the first
                    // and last name come from it; the request's MemberNumber is the bound property
                    // instead.
                    var member = this.session.AvailableMobileMembers
                        .FirstOrDefault(f => f.Value.Number == activeMemberNumber).Value;
                
                    var changePcpResponse = await memberDetailsService.ChangePcpAsync(accessToken, new MobilePcpChangeRequest
                    {
                        EffectiveDate = EffectiveDate,
                        Email = currentEmail,
                        FirstName = member.FirstName,
                        LastName = member.LastName,
                        MemberNumber = MemberNumber,
                        ProviderName = PcpName,
                        ProviderNumber = PcpNumber,
                    });

                    // Error is assigned from the response before the check, so a successful
                    // response sets it to whatever UserFriendlyError carries.
                    this.Error = changePcpResponse.UserFriendlyError;
                    if (GALNONIX.Mobile.Shared.Models.Error.IsError(changePcpResponse))
                    {
                        userAnalytics.Track(AnalyticsEvent.PcpChangeFailure, ("error", changePcpResponse.UserFriendlyError));
                    }
                    else
                    {
                        // The "d" format is the current culture's short date pattern, so the
                        // confirmation text follows the device's locale.
                        await Navigation.PushAsync(new ChangePcpConfirmationPage(PcpName, this.EffectiveDate.ToString("d")));
                    }
                    this.IsLoading(false);
                });
            }
        }
    }
}
