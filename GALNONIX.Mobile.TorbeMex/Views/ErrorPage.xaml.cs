/*
 * Error page that passes the error messages, the page title and navigation to its view model, then
 * loads the view model once the page first appears.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels;
using GALNONIX.Mobile.Shared;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPage : BaseContentPage
    {
        /// <summary>
        /// Both messages are null here.
        /// </summary>
        public ErrorPage()
            : this(null, null)
        {
        }

        public ErrorPage(string userFriendlyErrorMessage, string technicalErrorMessage = null)
        {
            InitializeComponent();

            this.viewModel.Navigation = Navigation;
            // Reads the Title after InitializeComponent, so it is the value the XAML set.
            this.viewModel.HeaderText = this.Title;
            this.viewModel.UserFriendlyErrorMessage = userFriendlyErrorMessage;
            this.viewModel.TechnicalErrorMessage = technicalErrorMessage;
            // Tied to FirstAppearing, so LoadAsync runs only on the first appearance.
            this.FirstAppearing += async (s, e) => await this.viewModel.LoadAsync();
        }
    }
}
