/*
 * Displays one claim's service lines. The constructor hands the claim and navigation to the view
 * model, and asks it to load whenever the page appears. Each time it reports new Details, the
 * serviceLines container is rebuilt.
 */
using System;
using System.Collections.Generic;
using GALNONIX.Api.Claims.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Views;

namespace GALNONIX.Mobile.TorbeMex.Views.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailPage : BaseContentPage
    {
        public ClaimDetailPage(ClaimHeaderModel claim)
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            viewModel.Claim = claim;
            viewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(viewModel.Details))
                    return;
                // Clearing first stops a repeated load from appending duplicate rows.
                serviceLines.Children.Clear();
                // Null Details leave the list empty.
                foreach (var detail in viewModel.Details ?? new List<ClaimDetail>())
                    serviceLines.Children.Add(new ClaimDetailItemView(detail));
            };
            this.Appearing += async (s, e) => await viewModel.LoadAsync();
        }

    }
}
