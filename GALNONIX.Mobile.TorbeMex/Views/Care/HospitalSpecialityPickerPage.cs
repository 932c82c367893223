/*
 * Builds a speciality picker limited to hospital and facility, center or clinic provider types. It
 * loads its options on FirstAppearing and re-raises the chosen text and pair as Finished.
 */
namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
	using System;
	using Api.Providers.Contracts;
	using ViewModels.Care;
	using Xamarin.Forms;
	using System.Linq;
	using ViewModels;

	public class HospitalSpecialityPickerPage : PickerPage
	{
		public event HospitalSpecialityFinishedEventHandler Finished;

		public delegate void HospitalSpecialityFinishedEventHandler(object sender, string selectedText, (ProviderTypeOption ProviderTypeOption, Specialty Specialty)? selectedValue);

		public HospitalSpecialityPickerPage()
		{
			var model = new SpecialityPickerPageViewModel(
				"All Places",
				false,
				new[] { ProviderType.Hospitals, ProviderType.FacilityOrCenterOrClinic }.ToList())
			{
				Navigation = this.Navigation,
			};

			// With no selection, selected?.Model yields a null tuple, which is why the delegate's
			// value parameter is nullable.
			model.Finished += (sender, selectedText, selected) => Finished?.Invoke(sender, selectedText, selected?.Model);
			this.FirstAppearing += async (s, e) => await model.LoadAsync();
			this.BindingContext = model;
		}
	}
}
