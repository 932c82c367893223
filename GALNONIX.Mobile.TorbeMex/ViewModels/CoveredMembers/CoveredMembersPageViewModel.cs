/*
 * Loads the active member's family from the member details service, using the session's access
 * token and active member number. It then publishes as Family only the members whose termination
 * date is absent or later than today. A result that fails Validate sets Family to null instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Models;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.CoveredMembers
{
    public class CoveredMembersPageViewModel : BaseNavBarViewModel
    {
        /// <summary>
        /// Field initializers run once when the view model is built, so a later change to the
        /// session's member or token is not seen by this instance.
        /// </summary>
        private readonly string activeMemberNumber = DependencyService.Get<Session>()?.ActiveMemberNumber;
        private readonly string accessToken = DependencyService.Get<Session>()?.AccessToken;
        private readonly IMemberDetailsService memberDetailsService = DependencyService.Get<IMemberDetailsService>();

        private List<MobileMemberDemographics> family;
        public List<MobileMemberDemographics> Family
        {
            get { return this.family; }
            private set { this.SetProperty(ref this.family, value); }
        }

        public CoveredMembersPageViewModel()
        {
            HeaderText = "Covered Members";
        }

        protected override async Task CustomLoadAsync()
        {
            var getFamily = this.memberDetailsService.GetFamily(this.accessToken, activeMemberNumber);

            // WhenAll on the single task just awaits it, so the Result read below is already
            // complete and does not block.
            await Task.WhenAll(getFamily);

            var memberResult = getFamily.Result;

            if (!this.Validate(memberResult))
            {
                this.Family = null;
                return;
            }

            // The comparison is strict: a member with TermDate equal to today is dropped, and one
            // ending tomorrow is kept.
            this.Family = memberResult.Model.Where(m => m.TermDate == null || m.TermDate > DateTime.Today).ToList();
        }

        public Type CurrentPageType => typeof(Views.CoveredMembers.CoveredMembersPage);
    }
}
