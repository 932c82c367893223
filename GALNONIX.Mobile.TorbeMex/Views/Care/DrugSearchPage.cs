/*
 * Wraps a drug search view model for one formulary in the shared text search page. The model's
 * selection is passed on as this page's Finished event, and its data loads the first time the page
 * appears.
 */
using System;
using Xamarin.Forms;

using GALNONIX.Mobile.TorbeMex.ViewModels;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using GALNONIX.Api.Drugs.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    public class DrugSearchPage : TextSearchPage
    {
        public delegate void DrugSearchFinishedEventHandler(object sender, string selectedText, Name drugName);
        public event DrugSearchFinishedEventHandler Finished;

        public DrugSearchPage(int drugFormularyId)
        {
            DrugSearchPageViewModel model = new DrugSearchPageViewModel
            {
                Navigation = Navigation,
                FormularyId = drugFormularyId
            };

            model.Finished += (sender, selected) =>
            {
                // A null selection still raises Finished, with null text and a null drug name.
                Finished?.Invoke(sender, selected?.Text, selected?.Model);
            };

            FirstAppearing += async (s, e) =>
            {
                await model.LoadAsync();
            };

            BindingContext = model;
        }
    }
}
