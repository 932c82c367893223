/*
 * Holds one covered member's name, number and separator flag for a list row, and offers two
 * commands that push either a member details page or an ID card page onto the navigation it was
 * given. Both commands take the member number from the command parameter, not from this instance.
 */
using System.Windows.Input;
using GALNONIX.Mobile.Shared.Helpers;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.CoveredMembers
{
    public class CoveredMemberViewModel : ObservableObject
    {
        public CoveredMemberViewModel(string name, string number, bool isSeparatorVisible, INavigation navigation)
        {
            this.Name = name;
            this.Number = number;
            this.IsSeparatorVisible = isSeparatorVisible;
            this.Navigation = navigation;
        }

        public string Name { get; set; }

        public string Number { get; set; }

        public bool IsSeparatorVisible { get; set; }

        public ICommand OnInfoClicked
        {
            get
            {
                return new Command(sender =>
                {
                    // The binding must pass this row's view model as the command parameter; any
                    // other parameter leaves cvm null and the Number read fails. The same holds
                    // for the ID command below.
                    var cvm = sender as CoveredMemberViewModel;
                    this.Navigation.PushAsync(new Views.CoveredMembers.FamilyDemographicsPage(cvm.Number));
                });
            }
        }

        public ICommand OnIdClicked
        {
            get
            {
                return new Command(sender =>
                {
                    var cvm = sender as CoveredMemberViewModel;
                    this.Navigation.PushAsync(new Views.Plan.CardPage(cvm.Number));
                });
            }
        }
    }
}
