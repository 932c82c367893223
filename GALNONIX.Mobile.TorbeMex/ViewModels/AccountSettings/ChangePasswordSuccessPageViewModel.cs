/*
 * Empty view model for the change-password success page; behaviour is inherited.
 */
using GALNONIX.Mobile.Shared.ViewModels;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings
{
    public class ChangePasswordSuccessPageViewModel : BaseNavBarFormViewModel
    {
    }
}
