/*
 * Runs a provider name search for a text-search page. SearchAsync resolves the member and builds a
 * SearchByNameRequest from the member's directory, entity, group and plan type. It then calls the
 * search delegate given to the constructor. Errors from either service call are copied into an
 * empty result, which is returned rather than thrown.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public abstract class ProviderNameSearchPageViewModel : TextSearchPageViewModel<SearchByNameResult>
    {
        public PcpChangeModel PcpChange { get; set; }
        /// <summary>
        /// Takes the access token and the request; since it is passed to the constructor, the
        /// concrete subclass decides which search runs.
        /// </summary>
        private readonly Func<string, SearchByNameRequest, Task<Errorable<List<SearchByNameResult>>>> searchByName;

        public ProviderNameSearchPageViewModel(string headerText, List<TextSearchViewModel<SearchByNameResult>> initialModels,
            Func<string, SearchByNameRequest, Task<Errorable<List<SearchByNameResult>>>> searchByName) : base(headerText, initialModels)
        {
            this.searchByName = searchByName;
        }

        public override async Task<Errorable<List<TextSearchViewModel<SearchByNameResult>>>> SearchAsync(string text)
        {
            var result = new Errorable<List<TextSearchViewModel<SearchByNameResult>>>(new List<TextSearchViewModel<SearchByNameResult>>());

            var session = this.dependencyService.Get<Session>();
            // A PcpChange with a member number searches for that member and restricts results to
            // PCPs; otherwise the session's active member is used with no PCP restriction.
            var memberNumber = string.IsNullOrEmpty(this.PcpChange?.MemberNumber) ? session.ActiveMemberNumber : this.PcpChange.MemberNumber;

            var memberDetailsResult = await this.dependencyService.Get<IMemberDetailsService>().GetMobileMemberAsync(session.AccessToken, memberNumber);
            var searchForPcpOnly = !string.IsNullOrEmpty(this.PcpChange?.MemberNumber);
            if (Error.IsError(memberDetailsResult))
            {
                ServiceHelpers.InjectErrorFrom(result, memberDetailsResult);
                return result;
            }
            var member = memberDetailsResult.Model;
            // At most 10 results are requested. Member fields are read null-conditionally, so a
            // null member sends nulls.
            var searchRequest = new SearchByNameRequest()
            {
                Directory = member?.Directory?.Id,
                Entity = member?.Entity,
                Group = member?.Group?.Id,
                PlanType = member?.Plan?.Type,
                MaxResult = 10,
                Name = text,
                SearchForPcpOnly = searchForPcpOnly,
            };

            var providerSearchService = this.dependencyService.Get<IProviderSearchService>();
            var nameResult = await this.searchByName(session.AccessToken, searchRequest);

            if (Error.IsError(nameResult))
            {
                ServiceHelpers.InjectErrorFrom(result, nameResult);
                return result;
            }

            // Each hit is wrapped with its ToString() as display text, keeping the service's
            // order.
            nameResult.Model.ForEach(r => result.Model.Add(new TextSearchViewModel<SearchByNameResult>(r, r.ToString())));
            return result;
        }
    }
}
