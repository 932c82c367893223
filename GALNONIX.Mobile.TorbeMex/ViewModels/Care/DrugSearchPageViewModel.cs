/*
 * Supplies drug-name suggestions for a text search page. Each typed text is sent to the drug
 * service together with the current year and FormularyId, and every returned drug becomes one
 * search item labelled with its DrugName. If the service reports an error, that error is copied
 * onto an otherwise empty result. The class also phrases the result count for display.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALNONIX.Api.Drugs.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
	public class DrugSearchPageViewModel : TextSearchPageViewModel<Name>
	{
		public DrugSearchPageViewModel()
			: base("Name", "Type the drug name. Suggestions will appear after a few letters.")
		{
		}

		int formularyId;
		public int FormularyId {
			get => formularyId;
			set => SetProperty(ref formularyId, value);
		}

		public override async Task<Errorable<List<TextSearchViewModel<Name>>>> SearchAsync(string text)
		{
			// The result starts with an empty list, so a failed search and a search with no
			// matches both carry an empty list.
			var result = new Errorable<List<TextSearchViewModel<Name>>>(new List<TextSearchViewModel<Name>>());

			var session = dependencyService.Get<Session>();

			var service = dependencyService.Get<IDrugService>();
			var request = new DrugNameSearchRequest
			{
				DrugName = text,
				Year = DateTime.Now.Year,
				FormularyId = FormularyId
			};
			Errorable<DrugNameSearchResponse> drugSearchResult = await service.Search(accessToken: session.AccessToken, request: request);
			if (drugSearchResult.IsError())
			{
				result.InjectErrorFrom(drugSearchResult);
				return result;
			}

			// If Drugs is null, nothing is added and the empty list is returned without error.
			drugSearchResult.Model.Drugs?.ForEach(r => result.Model.Add(new TextSearchViewModel<Name>(r, r.DrugName)));

			return result;
		}

		public override string GetResultMessage(int resultCount)
		{
			// A count of zero, or a negative count, both give the no-results message.
			if (resultCount <= 0)
				return "No results were found.";
			if (resultCount == 1)
				return "One result was found.";
			return $"{resultCount} results were found.";
		}
	}
}
