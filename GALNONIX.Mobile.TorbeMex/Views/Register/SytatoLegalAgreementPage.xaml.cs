using System;
using GALNONIX.Mobile.TorbeMex.ViewModels.Register;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Register
{
    /// <summary>The Sytato brand's privacy policy that registration asks to accept; shown modally, it tells RegisterPage the answer.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SytatoLegalAgreementPage : BaseContentPage
    {
        public SytatoLegalAgreementPage()
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            viewModel.HeaderText = Title;
            viewModel.ShowFooter = false;

            FirstAppearing += async (s, e) => { await viewModel.LoadAsync(); };
        }

        /// <summary>
        /// Raised with this page as the argument, before the modal pops; RegisterPage's handler
        /// sets IsTermsAccepted.
        /// </summary>
        public event Action<object> OnAccepted;

        public event Action<object> OnDeclined;

        /// <summary>
        /// Subscribers run before PopModalAsync, while this page is still the top modal.
        /// </summary>
        private async void OnAcceptClicked(object sender, EventArgs e)
        {
            OnAccepted?.Invoke(this);
            await Navigation.PopModalAsync();
        }

        private async void OnDeclineClicked(object sender, EventArgs e)
        {
            OnDeclined?.Invoke(this);
            await Navigation.PopModalAsync();
        }
    }
}
