/*
 * Turns a claim header into display-ready text and colors for a claim row, and opens the claim's
 * detail page when tapped. The constructor does all the work once: names, the short date and
 * currency totals are formatted in the current culture, and the completion flag chooses the status
 * word, flags, colors and responsibility text. Replacing ClaimHeader later does not refresh these
 * values.
 */
using System.Windows.Input;
using GALNONIX.Api.Claims.Contracts;
using GALNONIX.Mobile.TorbeMex.Views.Claims;
using GALNONIX.Mobile.Shared.Helpers;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class ClaimHeaderModel : ObservableObject
    {
        public ClaimHeaderModel(ClaimHeader contract, INavigation navigation)
        {
            this.ClaimHeader = contract;

            this.ClaimNumber = contract.Number;
            this.ProviderName = contract.ServicingProvider?.Name;
            this.MemberName = contract.Member?.Name;
            // The "d" format gives the current culture's short numeric date.
            this.ServiceDate = contract.ServiceDate.ToString("d");
            
            // "C" formats currency in the current culture, e.g. 12.5 becomes $12.50 under en-US.
            this.TalviVioPaid = contract.Totals.Net.ToString("C");
            this.TotalBilled = contract.Totals.Billed.ToString("C");
            // IsComplete and IsPending are set as opposites here, so exactly one is true after
            // construction.
            if (contract.IsComplete)
            {
                Status = "Complete";
                this.IsComplete = true;
                this.StatusBackgroundColor = Color.FromHex("#ECF7EE"); // $lightGreen
                this.StatusTextColor = Color.FromHex("#369345"); // $darkGreen
                this.MemberResponsibility = contract.Totals?.MemberResponsibility.ToString("C");

            }
            else
            {
                Status = "Pending";
                this.IsPending = true;
                this.StatusBackgroundColor = Color.FromHex("#FCF2E3"); // $lightYellow
                this.StatusTextColor = Color.FromHex("#DF7B07"); // $darkYellow
                // Pending claims show the word PENDING instead of an amount.
                this.MemberResponsibility = "PENDING";
            }

            this.Navigation = navigation;
        }

        
        public ClaimHeader ClaimHeader { get; set; }

        public string ClaimNumber { get; set; }
        public bool IsComplete { get; set; }
        public bool IsPending { get; set; }
        public string ProviderName { get; set; }
        public string MemberName { get; set; }
        public string ServiceDate { get; set; }
        public string MemberResponsibility { get; set; }
        public string TalviVioPaid { get; set; }
        public string TotalBilled { get; set; }

        public Color StatusBackgroundColor { get; set; }
        public Color StatusTextColor { get; set; }

        public string Status { get; set; }
        
        public virtual ICommand OnClaimClicked
        {
            get
            {
                // Each read builds a new Command, and the push task is not awaited. The command
                // parameter must be this ClaimHeaderModel, because it is cast and handed to
                // ClaimDetailPage.
                return new Command(sender =>
                    this.Navigation.PushAsync(new ClaimDetailPage((ClaimHeaderModel)sender)));
            }
        }
    }
}
