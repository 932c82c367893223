/*
 * Builds a specialty picker page. A view model gets a fixed list of provider types and loads its
 * data when the page first appears. The page re-raises the model's Finished event with the chosen
 * item's Model.
 */
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.ViewModels;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    public class DoctorSpecialityPickerPage : PickerPage
    {
        public DoctorSpecialityPickerPage(bool isPcpChange = false)
        {
            var model = new SpecialityPickerPageViewModel(
                "All Specialties",
                isPcpChange,
                new List<ProviderType>
                {
                    ProviderType.PrimaryCareDoctor,
                    ProviderType.ChiroPractitioner,
                    ProviderType.Optometrist,
                    ProviderType.Psychologist,
                    ProviderType.Psychotherapist,
                    ProviderType.SpecialistDoctor,
                })
            {
                // Gives the view model the page's own navigation.
                Navigation = Navigation
            };
            // When nothing is selected, selected is null, so subscribers receive null as the value
            // instead of an exception.
            model.Finished += (sender, selectedText, selected) => { Finished?.Invoke(sender, selectedText, selected?.Model); };

            FirstAppearing += async (s, e) =>
            {
                // Loading waits for the first appearance instead of running in the constructor.
                await model.LoadAsync();
            };

            BindingContext = model;
        }

        public delegate void DoctorSpecialityFinishedEventHandler(
            object sender, string selectedText, (ProviderTypeOption pto, Specialty specialty)? selectedValue);

        public event DoctorSpecialityFinishedEventHandler Finished;
    }
}
