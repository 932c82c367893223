/*
 * Configures the page's view model with its Navigation and an optional PcpChangeModel, then loads
 * data once the page first appears.
 */
using GALNONIX.Mobile.TorbeMex.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoctorsPage : BaseContentPage
    {
        public DoctorsPage(PcpChangeModel pcpChange = null)
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            viewModel.PcpChange = pcpChange;
            // Tabs show only when no PcpChangeModel was passed, as with the default null.
            viewModel.ShowTabs = pcpChange == null;

            FirstAppearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }
    }
}
