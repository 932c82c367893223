using System;
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.Shared.Exceptions;
using Extensions;

namespace GALNONIX.Mobile.TorbeMex.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BiometricScanPage : MelneRel
    {
        public BiometricScanPage()
		{
			InitializeComponent ();

			viewModel.Navigation = Navigation;

			Appearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}
    }
}
