/*
 * Empty view model for the legal agreement page; it adds nothing to BaseNavBarFormViewModel.
 */
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Register
{
    public class LegalAgreementPageViewModel : BaseNavBarFormViewModel
    {
    }
}
