/*
 * Configures the shared provider name search for doctors. The base receives the label "Name", one
 * starting entry and the provider search service's person-name search as the lookup. That service
 * is resolved through Xamarin's static DependencyService when the view model is built.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using Xamarin.Forms;
using System.Collections.Generic;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class DoctorSearchPageViewModel : ProviderNameSearchPageViewModel
    {
        public DoctorSearchPageViewModel()
            : base("Name",
                  InitialModels,
                  DependencyService.Get<IProviderSearchService>().SearchByPersonNameAsync)
        { }

        /// <summary>
        /// A new list is built on each read. Its single entry carries a null first argument and the
        /// AllDoctors text, which DoctorsPageViewModel treats as no doctor filter.
        /// </summary>
        static List<TextSearchViewModel<SearchByNameResult>> InitialModels
        {
            get
            {
                return new List<TextSearchViewModel<SearchByNameResult>>
                {
                    new TextSearchViewModel<SearchByNameResult>(null, DoctorsPageViewModel.AllDoctors, true)
                };
            }
        }
    }
}
