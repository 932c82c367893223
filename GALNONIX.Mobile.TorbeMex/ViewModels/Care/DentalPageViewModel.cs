/*
 * Sets up a nav bar page titled Find Care with the back icon shown.
 */
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class DentalPageViewModel : BaseNavBarViewModel
    {
        public DentalPageViewModel()
        {
            ShowBackIcon = true;
            HeaderText = "Find Care";
        }
    }
}
