/*
 * Configures the shared name search for facilities: it labels the field "Name", searches through
 * the provider service's facility-name search, and seeds the list with an "All Places" entry that
 * has no result model.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using System.Collections.Generic;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
  public class HospitalSearchPageViewModel : ProviderNameSearchPageViewModel
  {
    public HospitalSearchPageViewModel()
      : base(
          "Name",
          InitialModels,
          Xamarin.Forms.DependencyService.Get<IProviderSearchService>().SearchByFacilityNameAsync)
    {
    }

    /// <summary>
    /// A new list is built on each read, so every instance starts with its own seed entry.
    /// </summary>
    private static List<TextSearchViewModel<SearchByNameResult>> InitialModels => new List<TextSearchViewModel<SearchByNameResult>>
    {
      new TextSearchViewModel<SearchByNameResult>(null, "All Places", true)
    };
  }
}
