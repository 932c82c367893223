/*
 * Holds the chosen provider name and effective date shown on the PCP change confirmation screen
 * and offers one command to move on to the plan page. The back icon is hidden, so that command is
 * the way forward.
 */
using GALNONIX.Mobile.TorbeMex.Views.Plan;
using GALNONIX.Mobile.Shared.Services;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    public class ChangePcpConfirmationPageViewModel : BaseNavBarFormViewModel
    {
        private string pcpName;
        private string effectiveDate;

        public ChangePcpConfirmationPageViewModel() : this(new DependencyServiceWrapper()) { }

        public ChangePcpConfirmationPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            ShowBackIcon = false;
            HeaderText = "Confirmation";
        }

        public string PcpName
        {
            get => pcpName;
            set => SetProperty(ref pcpName, value);
        }

        public string EffectiveDate
        {
            get => effectiveDate;
            set => SetProperty(ref effectiveDate, value);
        }

        public ICommand OnBackToMyPlanClicked
        {
            get
            {
                // Each read of this property builds a new Command. The command pushes a fresh
                // MyPlanPage onto the stack rather than popping back through the change pages.
                return new Command(async ()  =>
                {
                    await Navigation.PushAsync(new MyPlanPage());
                });
            }
        }
    }
}
