/*
 * Provides the location picker's search. The list starts with fixed "Anywhere" and "Near Me"
 * entries, and a search returns zip/city/state matches from the provider search service, each
 * labeled by its ToString text.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
  public class LocationSearchPageViewModel : TextSearchPageViewModel<ZipCityState>
  {
    /// <summary>
    /// These constants equal the labels of the two seeded entries. Both entries have a null model,
    /// so callers can tell them apart only by text.
    /// </summary>
    public const string Anywhere = "Anywhere";
    public const string NearMe = "Near Me";

    public LocationSearchPageViewModel()
      : base(
            "Where",
            new List<TextSearchViewModel<ZipCityState>>
            {
                new TextSearchViewModel<ZipCityState>(null, "Anywhere", true),
                new TextSearchViewModel<ZipCityState>(null, "Near Me", true),
            })
    {
    }

    public override async Task<Errorable<List<TextSearchViewModel<ZipCityState>>>> SearchAsync(string text)
    {
      // The result starts as an empty list, so a search with no matches returns an empty model
      // rather than null.
      var result = new Errorable<List<TextSearchViewModel<ZipCityState>>>(new List<TextSearchViewModel<ZipCityState>>());
      var session = this.dependencyService.Get<Session>();
      var searchResponse = await this.dependencyService.Get<IProviderSearchService>().SearchByZipCityStateAsync(session.AccessToken, text);
      // On error the empty list is returned with the service's error copied in, so callers must
      // check the error before reading the model.
      if (Error.IsError(searchResponse))
      {
        result.InjectErrorFrom(searchResponse);
        return result;
      }

      searchResponse.Model.ForEach(r => result.Model.Add(new TextSearchViewModel<ZipCityState>(r, r.ToString())));
      return result;
    }
  }
}
