/*
 * Code-behind for a bare page with header, footer and icons hidden, which gives its navigation to
 * the view model and starts the view model's loading on first appearance.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALNONIX.Mobile.TorbeMex.ViewModels;

namespace GALNONIX.Mobile.TorbeMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedirectPage : BaseContentPage
    {
        public RedirectPage()
        {
            InitializeComponent();

            // Set in the constructor, before any appearance, so the view model already holds this
            // navigation when LoadAsync runs.
            viewModel.Navigation = Navigation;
            viewModel.ShowBackIcon = false;
            viewModel.ShowFooter = false;
            viewModel.ShowHeader = false;
            viewModel.ShowInboxIcon = false;

            FirstAppearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}
