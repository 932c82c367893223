/*
 * Holds the signed-in user's state for the app: the access token and its expiry, the user id,
 * email and password expiry, the member numbers the user may act for, and a member record and
 * family list for each, plus the chosen active member number. InitializeAsync fills this in a
 * fixed order. It wipes the old state and checks the token, then loads user details, then fetches
 * all member records in parallel, then fetches families one at a time. Finally it picks the active
 * member from the plan types. Any failed call wipes everything again, so a failed initialization
 * leaves the session empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Newtonsoft.Json;
namespace GALNONIX.Mobile.TorbeMex
{
    /// <summary>
    /// A class representing the data about the active user.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Supplies the member details service, the persistent cache and the themer used during
        /// initialization.
        /// </summary>
        private readonly IDependencyService dependencyService;

        /// <summary>
        /// Uses the platform dependency service wrapper; the other constructor lets a caller pass
        /// its own.
        /// </summary>
        public Session() : this(new DependencyServiceWrapper())
        {
        }

        public Session(IDependencyService dependencyService)
        {
            this.dependencyService = dependencyService;
        }

        /// <summary>
        /// The user's ID.
        /// </summary>
        public virtual int? ActiveUserId { get; private set; }

        /// <summary>
        /// The active member number.  This is the member number the associated with the user.
        /// </summary>
        public virtual string ActiveMemberNumber { get; private set; }

        /// <summary>
        /// The available member numbers, each keyed by itself.
        /// </summary>
        public virtual Dictionary<string, string> AvailableMembers { get; private set; }

        /// <summary>
        /// The available mobile members keyed by member number.
        /// </summary>
        public virtual Dictionary<string, MobileMember> AvailableMobileMembers { get; private set; }

        /// <summary>
        /// The family members of each available member number.
        /// </summary>
        public virtual Dictionary<string, List<MobileMemberDemographics>> AvailableFamilies { get; private set; }

        public virtual string AccessToken { get; private set; }

        public virtual DateTime? AccessTokenExpiration { get; private set; }

        public virtual string CurrentEmail { get; private set; }

        /// <summary>
        /// The password expiration date.
        /// </summary>
        public virtual DateTime? PasswordExpiration { get; private set; }

        public virtual BottomNavType ActiveBottomNav { get; set; }

        /// <summary>
        /// Clear and InitializeAsync never touch this, so it keeps its value across a sign-out and
        /// a new initialization.
        /// </summary>
        public virtual bool ShowBiometricLogin { get; set; }

        /// <summary>
        /// Says whether the user has an AccessToken and it hasn't expired yet.
        /// </summary>
        public virtual bool HasActiveAccessToken()
        {
            if (AccessTokenExpiration == null)
            {
                return false;
            }
            // Compares against the local clock with a strict less-than, so at the exact expiry
            // instant the token already counts as expired.
            return DateTime.Now < AccessTokenExpiration.Value;
        }

        /// <summary>
        /// Nulls every loaded value and resets the bottom nav to Home.
        /// </summary>
        public virtual void Clear()
        {
            ActiveUserId = null;
            ActiveMemberNumber = null;
            AvailableMembers = null;
            AvailableMobileMembers = null;
            AvailableFamilies = null;
            AccessToken = null;
            AccessTokenExpiration = null;
            CurrentEmail = null;
            PasswordExpiration = null;
            ActiveBottomNav = BottomNavType.Home;
        }

        /// <summary>
        /// Save off important details about the user for use throughout the app.
        /// </summary>
        public virtual async Task<InitializeSessionResult> InitializeAsync(string accessToken, DateTime accessTokenExpiration)
        {
            // Runs first so that an early return below never leaves data from an earlier session.
            Clear();

            // An expiry equal to the current instant still passes here, although
            // HasActiveAccessToken would already report it expired.
            if (DateTime.Now > accessTokenExpiration)
            {
                return new InitializeSessionResult
                {
                    IsUnauthorizedError = true,
                    UserFriendlyError = "Access token is expired.",
                };
            }

            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return new InitializeSessionResult
                {
                    IsUnauthorizedError = true,
                    UserFriendlyError = "Access token was invalid.",
                };
            }
            // The token is stored before the service calls; each later failure calls Clear and
            // drops it again.
            AccessToken = accessToken;
            AccessTokenExpiration = accessTokenExpiration;

            IMemberDetailsService memberDetailsService = this.dependencyService.Get<IMemberDetailsService>();
            Errorable<Models.UserDetailsModel> userDetailsResponse = await memberDetailsService.GetUserDetailsAsync(accessToken);
            if (Error.IsError(userDetailsResponse))
            {
                Clear();
                return ServiceHelpers.InjectErrorFrom(new InitializeSessionResult(), userDetailsResponse);
            }
            var userDetails = userDetailsResponse.Model;

            ActiveUserId = userDetails.UserId;
            // Each member number maps to itself. A null list gives an empty dictionary, so the
            // member and family loops below run zero times.
            AvailableMembers = userDetails.MemberNumbers?.ToDictionary(m => m, m => m) ?? new Dictionary<string, string>();
            CurrentEmail = userDetails.Email;
            // A missing password expiry is treated as 100 days from now.
            PasswordExpiration = userDetails.PasswordExpiration ?? DateTime.Now.AddDays(100);
            var persistentCache = this.dependencyService.Get<UnsecurePersistentCache>();
            // The id is written and flushed before members load, so it stays cached even if a
            // later step fails and clears the session.
            persistentCache.LastKnownActiveUserId = userDetails.UserId;
            persistentCache.Flush();

            // Starts one request per member number, all at once. WhenAll returns the results in
            // key order, and with no member numbers the array is empty.
            Errorable<MobileMember>[] mobileMembers = await Task.WhenAll(AvailableMembers.Keys.Select(mn => memberDetailsService.GetMobileMemberAsync(accessToken, mn)).ToList());

            // Only the first failed response is reported; everything loaded so far is dropped.
            var mobileMemberError = mobileMembers.FirstOrDefault(emm => Error.IsError(emm));
            if (mobileMemberError != null)
            {
                Clear();
                return ServiceHelpers.InjectErrorFrom(new InitializeSessionResult(), mobileMemberError);
            }

            // Keyed by the Number carried in each returned record, not by the number that was
            // requested.
            AvailableMobileMembers = mobileMembers.ToDictionary(m => m.Model.Number, m => m.Model);

            // Gives null when no member has a medical or dental plan, and ActiveMemberNumber is
            // then null.
            var defaultPlan = GetDefaultPlanInfo(AvailableMobileMembers);

            ActiveMemberNumber = defaultPlan?.number;

            AvailableFamilies = new Dictionary<string, List<MobileMemberDemographics>>();

            // Families are fetched one after another, and the loop stops at the first error.
            foreach (string memberNumber in AvailableMembers.Keys)
            {
                var familyResponse = await memberDetailsService.GetFamily(accessToken, memberNumber);
                if (Error.IsError(familyResponse))
                {
                    Clear();
                    return ServiceHelpers.InjectErrorFrom(new InitializeSessionResult(), familyResponse);
                }
                AvailableFamilies.Add(memberNumber, familyResponse.Model.ToList());
            }

            // FirstOrDefault over a dictionary yields a default pair whose Value is null when no
            // key matches.
            var activeMember = AvailableMobileMembers.FirstOrDefault(m => m.Key == ActiveMemberNumber).Value;
            this.dependencyService.Get<Shared.Themer>().CurrentThemeType = activeMember.GetThemeType();
            return new InitializeSessionResult {Success = true};
        }

        /// <summary>
        /// Applies the same selection to this session's loaded members.
        /// </summary>
        public virtual (string plan, string type, string name, string number)? GetDefaultPlanInfo()
        {
            return GetDefaultPlanInfo(AvailableMobileMembers);
        }

        public override string ToString()
        {
            // Serializes the public properties as indented JSON.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Picks the first member, in dictionary order, whose plan type short description contains
        /// "Medical", or failing that "Dental"; the check is case-sensitive. It returns the plan
        /// description, the type short description, a "First Last" name and the member number. It
        /// returns null for a null or empty dictionary or when nothing matches. Example: with types
        /// "Dental PPO" and "Medical HMO", the "Medical HMO" member wins even if it comes second.
        /// </summary>
        public static (string plan, string type, string name, string number)? GetDefaultPlanInfo(Dictionary<string, MobileMember> availableMobileMembers)
        {
            MobileMember getMobileMember(string partialPlanDescription)
            {
                // A null Plan or TypeShortDescription counts as no match.
                return availableMobileMembers.FirstOrDefault(m => m.Value.Plan?.TypeShortDescription?.Contains(partialPlanDescription) == true).Value;
            }

            if (availableMobileMembers == null || !availableMobileMembers.Any())
            {
                return null;
            }

            var mobileMember = getMobileMember("Medical") ?? getMobileMember("Dental");
            if (mobileMember == null)
            {
                return null;
            }
            return (mobileMember.Plan.Description, mobileMember.Plan.TypeShortDescription, mobileMember.FirstName + " " + mobileMember.LastName, mobileMember.Number);
        }

    }

    /// <summary>
    /// The outcome of InitializeAsync. Success is set only after a full load, and the two token
    /// checks set IsUnauthorizedError themselves.
    /// </summary>
    public class InitializeSessionResult : IError
    {
        public bool Success { get; set; }
        public string UserFriendlyError { get; set; }
        public bool IsUnauthorizedError { get; set; }
    }
}
