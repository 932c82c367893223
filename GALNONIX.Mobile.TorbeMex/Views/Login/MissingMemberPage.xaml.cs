/*
 * Builds the missing-member screen from its XAML and reloads its view model on display.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissingMemberPage : BaseContentPage
    {
        public MissingMemberPage()
        {
            InitializeComponent();
            // The handler awaits LoadAsync on every appearance, not just the first.
            Appearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}
