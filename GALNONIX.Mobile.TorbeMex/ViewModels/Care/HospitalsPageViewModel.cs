/*
 * Holds the hospital search selections: a specialty and a hospital name, each chosen on a modal
 * page. CustomLoadAsync creates both modal pages once and subscribes to their Finished events,
 * which copy the chosen text into bindable properties and the chosen value into private fields.
 * ViewResultsCommand passes those fields to ViewResults. The pick commands push the page fields,
 * which are null until the load has run.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
  public class HospitalsPageViewModel : ProvidersPageViewModel
  {
    /// <summary>
    /// The starting text equals AllPlaces, so the specialty picker shows that label before any
    /// choice is made.
    /// </summary>
    private string specialtyText = "All Places";
    private HospitalSpecialityPickerPage hospitalSpecialityPickerPage;

    private HospitalSearchPage hospitalSearchPage;

    /// <summary>
    /// A null value means no specialty was picked, and it is passed to ViewResults unchanged.
    /// </summary>
    private (ProviderTypeOption ProviderType, Specialty Specialty)? selectedProviderTypeOptionAndSpecialty;
    private SearchByNameResult selectedSearchByNameResult;

    public const string AllPlaces = "All Places";

    public string SpecialtyText
    {
      get => this.specialtyText;
      set => SetProperty(ref this.specialtyText, value);
    }

    public ICommand PickSpecialtyCommand => new Command(async () =>
    {
      await PushModalAsync(this.hospitalSpecialityPickerPage);
    });

    private string hospitalText;

    public string HospitalText
    {
      get => this.hospitalText;
      set => SetProperty(ref this.hospitalText, value);
    }

    public ICommand HospitalSearchCommand => new Command(async () =>
    {
      await PushModalAsync(this.hospitalSearchPage);
    });

    public ICommand ViewResultsCommand => new Command(async () =>
    {
      await ViewResults(true, this.selectedSearchByNameResult, this.selectedProviderTypeOptionAndSpecialty);
    });

    protected override async Task CustomLoadAsync()
    {
      await base.CustomLoadAsync();

      // Hospital-specific page initialization

      if (this.hospitalSpecialityPickerPage == null)
      {
        this.hospitalSpecialityPickerPage = new HospitalSpecialityPickerPage();
        this.hospitalSpecialityPickerPage.Finished += (sender, selectedText, selectedValue) =>
        {
          // A null text means the picker closed without a choice, so the previous specialty stays
          // selected.
          if (selectedText == null)
            return;

          this.SpecialtyText = selectedText;
          this.selectedProviderTypeOptionAndSpecialty = selectedValue;
        };
      }

      if (this.hospitalSearchPage == null)
      {
        this.hospitalSearchPage = new HospitalSearchPage();
        this.hospitalSearchPage.Finished += (sender, selectedText, selected) =>
        {
          if (selectedText == null)
            return;

          // Choosing the "All Places" entry sets HospitalText to null rather than to the label,
          // and the selected result is replaced with whatever value that entry carries.
          this.HospitalText = selectedText == AllPlaces ? null : selectedText;
          this.selectedSearchByNameResult = selected;
        };
      }
    }
  }
}
