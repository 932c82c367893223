/*
 * Exposes a bill-pay phone number and a command that dials it through the shared Launcher, which
 * is resolved once when the object is created.
 */
using System.Windows.Input;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Contact
{
    public class BillPayViewModel
    {
        readonly Launcher appLauncher = DependencyService.Get<Launcher>();

        public string BillPayPhone { get; set; }

        public virtual ICommand OnBillPayCallClicked => new Command(() =>
            appLauncher.Call(BillPayPhone));
    }
}
