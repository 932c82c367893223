/*
 * Builds a hospital search page whose view model loads on FirstAppearing and whose selection is
 * re-raised through the page's own Finished event.
 */
namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
	using System;
	using Xamarin.Forms;
	using ViewModels.Care;
	using Api.Providers.Contracts;
	using ViewModels;

	public class HospitalSearchPage : TextSearchPage
	{
		public event HospitalSearchFinishedEventHandler Finished;

		public delegate void HospitalSearchFinishedEventHandler(object sender, string selectedText, SearchByNameResult selected);

		public HospitalSearchPage()
		{
			var model = new HospitalSearchPageViewModel
			{
				Navigation = this.Navigation,
			};

			// When the view model reports no selection, subscribers receive null for both the text
			// and the model.
			model.Finished += (sender, selected) => Finished?.Invoke(sender, selected?.Text, selected?.Model);
			this.FirstAppearing += async (s, e) => await model.LoadAsync();
			this.BindingContext = model;
		}
	}
}
