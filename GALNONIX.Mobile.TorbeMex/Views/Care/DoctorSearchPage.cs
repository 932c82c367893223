/*
 * Hosts a doctor search as a text search page: the constructor builds the view model with this
 * page's navigation and an optional PCP change, loads it on first appearance, and re-raises its
 * completion through this page's Finished event.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Api.Contracts;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.TorbeMex.Models;
using Microsoft.AppCenter.Crashes;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;

namespace GALNONIX.Mobile.TorbeMex.Views.Care 
{
	public class DoctorSearchPage : TextSearchPage
	{
		public DoctorSearchPage(PcpChangeModel pcpChange = null)
		{
			var model = new DoctorSearchPageViewModel
			{
				Navigation = this.Navigation,
				PcpChange = pcpChange
			};
			// A null selection is passed on as null text and a null result.
			model.Finished += (sender, selected) => Finished?.Invoke(sender, selected?.Text, selected?.Model);
			this.FirstAppearing += async (s, e) => await model.LoadAsync();
			BindingContext = model;
		}

		public delegate void DoctorSearchFinishedEventHandler(object sender, string selectedText, SearchByNameResult selected);
		public event DoctorSearchFinishedEventHandler Finished;
	}
}
