/*
 * Backs the ask-a-question form: it loads the signed-in member's family, lets the user pick who
 * the question is about and a category, validates the entries and submits them through the
 * question service. CustomLoadAsync must finish before anything can be submitted, because it fills
 * FamilyMembers and Family and creates OnSubmitClicked. Family holds display names in the same
 * order as FamilyMembers, and the submit handler maps a chosen name back to a member number by
 * index, so the two lists must stay aligned. A successful submission pushes the confirmation page;
 * a failed one shows the service's message under the question field.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Contact;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Contact
{
    public class AskAQuestionPageViewModel : BaseNavBarViewModel
    {
        private string questionMember;
        /// <summary>
        /// Starts as the picker's prompt text, which the submit handler treats as no choice made,
        /// so changing it here also means changing the comparison in OnSubmitClicked.
        /// </summary>
        private string category = "What can we help you with?";
        private List<string> family;
        private bool showFamily;
        private string categoryError;
        private string phoneNumber;
        private string question;
        private string questionError;
        private ICommand onSubmitClicked;

        public AskAQuestionPageViewModel()
        {
            HeaderText = "Ask a Question";
            ShowFooter = false;
            ShowBackIcon = true;
        }

        public List<string> Categories
        {
            get
            {
                // Built afresh on every read, so the removal below never carries over to a later
                // read.
                var categories = new List<string>
                {
                    "Benefits",
                    "Care Coordination",
                    "Claims",
                    "Eligibility",
                    "TalviVio Connections",
                    "Health Coaching",
                    "Health Resources",
                    "Understanding my Condition",
                    "Understanding my Medications",
                    "Other",
                    "Pharmacy",
                    "Plan Materials",
                    "Provider Network",
                    "Premium Bill"
                };

                var themer = DependencyService.Get<Themer>();

                // A missing Themer gives null here, which never equals LightTeal, so the full list
                // is returned; under the LightTeal theme one category is dropped.
                if (themer?.CurrentThemeType == ThemeType.LightTeal)
                {
                    categories.Remove("TalviVio Connections");
                }

                return categories;
            }
        }

        public string Category
        {
            get { return category; }
            set { SetProperty(ref category, value); }
        }

        public string QuestionMember
        {
            get { return questionMember; }
            set { SetProperty(ref questionMember, value); }
        }

        public List<string> Family
        {
            get { return family; }
            set { SetProperty(ref family, value); }
        }

        public bool ShowFamily
        {
            get { return showFamily; }
            private set { SetProperty(ref showFamily, value); }
        }

        public string CategoryError
        {
            get { return categoryError; }
            set { SetProperty(ref categoryError, value); }
        }

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { SetProperty(ref phoneNumber, value); }
        }

        public string Question
        {
            get { return question; }
            set { SetProperty(ref question, value); }
        }

        public string QuestionError
        {
            get { return questionError; }
            set { SetProperty(ref questionError, value); }
        }

        public ICommand OnSubmitClicked
        {
            get { return onSubmitClicked; }
            private set { SetProperty(ref onSubmitClicked, value); }
        }

        /// <summary>
        /// Both picker commands are created anew on each property read and copy the selected text
        /// straight into the bound property.
        /// </summary>
        public virtual ICommand CategorySelectedIndexChanged => new Command<string>(arg =>
            Category = arg);

        public virtual ICommand MemberSelectedIndexChanged => new Command<string>((arg) =>
            QuestionMember = arg);

        private ObservableCollection<MobileMemberDemographics> FamilyMembers { get; set; }

        protected override async Task CustomLoadAsync()
        {
            var session = DependencyService.Get<Session>();
            var familyResult = await DependencyService
                .Get<IMemberDetailsService>()
                .GetFamily(session.AccessToken, session.ActiveMemberNumber);

            // On a rejected result the load stops early, leaving Family and OnSubmitClicked null.
            if (!Validate(familyResult))
            {
                return;
            }

            FamilyMembers = familyResult.Model;
            // Each name is "First Last", with " (Number)" added only when another member shares
            // both names: for two members named Ana Ruiz numbered 01 and 02 plus Ben Ruiz, the
            // list is "Ana Ruiz (01)", "Ana Ruiz (02)", "Ben Ruiz". The count includes the member
            // itself, hence the test for more than one.
            Family = FamilyMembers.Select(f => f.FirstName + " " + f.LastName + (FamilyMembers.Count(o => o.FirstName == f.FirstName && o.LastName == f.LastName) > 1 ? " (" + f.Number + ")" : "")).ToList();

            // Preselects the active member, falling back to the first family member when the
            // active number is not in the list; the display name is found by position because
            // Family mirrors FamilyMembers.
            var queryingMember = FamilyMembers.SingleOrDefault(f => f.Number == session.ActiveMemberNumber)
                                 ?? FamilyMembers.First();
            QuestionMember = Family[FamilyMembers.IndexOf(queryingMember)];

            // The member picker is shown only when the family has more than one member.
            ShowFamily = FamilyMembers.Count > 1;
            OnSubmitClicked = new Command(async () =>
            {
                // Category is first checked by the shared required-field rule, and only if that
                // passes is the prompt text rejected as well.
                CategoryError =
                    ValidationHelpers.GetRequiredValidationError(Category,
                        nameof(Category));

                if (CategoryError == null)
                {
                    CategoryError = Category == "What can we help you with?"
                                        ? "Please select a category"
                                        : null;
                }

                QuestionError =
                    ValidationHelpers.GetRequiredValidationError(Question,
                        nameof(Question));

                // Both errors are computed before this check so the form shows every problem at
                // once.
                if (string.IsNullOrEmpty(CategoryError) &&
                    string.IsNullOrEmpty(QuestionError))
                {
                    // Maps the chosen display name back to its member through Family's index; with
                    // no name chosen, the question is filed for the active member. The active
                    // member is always sent as the asker whichever member is chosen.
                    var memberNumber = !string.IsNullOrEmpty(QuestionMember)
                                           ? FamilyMembers[Family.IndexOf(QuestionMember)].Number
                                           : session.ActiveMemberNumber;

                    IsLoading = true;
                    var response = await DependencyService.Get<IQuestionService>().SubmitQuestionAsync(
                        session.AccessToken,
                        session.ActiveMemberNumber,
                        memberNumber,
                        Category,
                        PhoneNumber,
                        Question);
                    // On failure the service's user-facing message replaces the question error and
                    // loading is cleared before returning, so the user stays on the form.
                    if (Error.IsError(response))
                    {
                        QuestionError = response.UserFriendlyError;
                        IsLoading = false;
                        return;
                    }

                    await Navigation.PushAsync(new QuestionConfirmationPage());

                    IsLoading = false;
                }
            });
        }
    }
}
