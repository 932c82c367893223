/*
 * Extends the pre-login contact view model with data loaded for a signed-in member: after
 * CustomLoadAsync fetches customer service information it fills the contact instructions, hours,
 * TTY line, phone, email and mailing address, each paired with a flag the view uses to show or
 * hide it. The same load step creates the call, email, tech-support, feedback and rate-app
 * commands, each closing over the loaded data, so those commands are null until a load succeeds.
 * The launcher and GetEmailBody come from the base class, and the session and member details
 * service are resolved once in the constructor.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Contact;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Contact
{
    public class PostLoginContactPageViewModel : PreLoginContactPageViewModel
    {
        /// <summary>
        /// Resolved once in the injected constructor and reused by every load.
        /// </summary>
        private readonly Session session;
        private readonly IMemberDetailsService memberDetailsService;

        private string phoneNumber;
        private string contactInstructions;
        private bool hasContactInstructions;
        private string hours;
        private bool hasHours;
        private bool hasTechEmail;
        private bool hasTechPhone;
        private bool hasTtyText;
        private string ttyText;
        private bool hasCustomerServiceEmail;
        private bool hasCustomerServicePhone;

        private ICommand onCallClicked;
        private ICommand onCallTechClicked;
        private ICommand onEmailClicked;
        private ICommand onEmailTechClicked;
        private ICommand onFeedbackClicked;
        private ICommand onRateAppClicked;

        private bool hasPhone;
        private bool hasEmail;
        private string phone;
        private string email;

        private bool hasMailingAddress;
        private string mailingAddress;

        /// <summary>
        /// The body runs after the chained constructor, so the header and back icon are set only
        /// when this parameterless form is used.
        /// </summary>
        public PostLoginContactPageViewModel() : this(new DependencyServiceWrapper())
        {
            HeaderText = "Contact Us";
            ShowBackIcon = true;
        }

        public PostLoginContactPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            session = dependencyService.Get<Session>();
            memberDetailsService = dependencyService.Get<IMemberDetailsService>();
        }

        public string PhoneNumber
        {
            get
            {
                return phoneNumber;
            }

            set
            {
                SetProperty(ref phoneNumber, value);
            }
        }

        public string ContactInstructions
        {
            get
            {
                return contactInstructions;
            }

            private set
            {
                SetProperty(ref contactInstructions, value);
            }
        }

        public bool HasContactInstructions
        {
            get
            {
                return hasContactInstructions;
            }

            private set
            {
                SetProperty(ref hasContactInstructions, value);
            }
        }
        public string Hours
        {
            get { return hours; }
            private set { SetProperty(ref hours, value); }
        }

        public bool HasHours
        {
            get { return hasHours; }
            private set { SetProperty(ref hasHours, value); }
        }

        public bool HasTechEmail
        {
            get { return hasTechEmail; }
            private set { SetProperty(ref hasTechEmail, value); }
        }

        public bool HasTechPhone
        {
            get { return hasTechPhone; }
            private set { SetProperty(ref hasTechPhone, value); }
        }

        public bool HasTtyText
        {
            get { return hasTtyText; }
            private set { SetProperty(ref hasTtyText, value); }
        }

        public string TtyText
        {
            get { return ttyText; }
            private set { SetProperty(ref ttyText, value); }
        }

        public bool HasCustomerServiceEmail
        {
            get { return hasCustomerServiceEmail; }
            private set { SetProperty(ref hasCustomerServiceEmail, value); }
        }

        public bool HasCustomerServicePhone
        {
            get { return hasCustomerServicePhone; }
            private set { SetProperty(ref hasCustomerServicePhone, value); }
        }

        public ICommand OnCallClicked
        {
            get { return onCallClicked; }
            private set { SetProperty(ref onCallClicked, value); }
        }

        /// <summary>
        /// Overrides a base property with a public setter so CustomLoadAsync can replace the
        /// tech-support command with one bound to the loaded number; OnEmailTechClicked works the
        /// same way.
        /// </summary>
        public override ICommand OnCallTechClicked
        {
            get { return onCallTechClicked; }
            set { SetProperty(ref onCallTechClicked, value); }
        }

        public ICommand OnEmailClicked
        {
            get { return onEmailClicked; }
            private set { SetProperty(ref onEmailClicked, value); }
        }

        public override ICommand OnEmailTechClicked
        {
            get { return onEmailTechClicked; }
            set { SetProperty(ref onEmailTechClicked, value); }
        }

        public ICommand OnFeedbackClicked
        {
            get { return onFeedbackClicked; }
            private set { SetProperty(ref onFeedbackClicked, value); }
        }

        public ICommand OnRateAppClicked
        {
            get { return onRateAppClicked; }
            private set { SetProperty(ref onRateAppClicked, value); }
        }

        public bool HasPhone
        {
            get { return hasPhone; }
            private set { SetProperty(ref hasPhone, value); }
        }

        public bool HasEmail
        {
            get { return hasEmail; }
            private set { SetProperty(ref hasEmail, value); }
        }

        public string Phone
        {
            get { return phone; }
            private set { SetProperty(ref phone, value); }
        }

        public string Email
        {
            get { return email; }
            private set { SetProperty(ref email, value); }
        }

        public bool HasMailingAddress
        {
            get { return hasMailingAddress; }
            private set { SetProperty(ref hasMailingAddress, value); }
        }

        public string MailingAddress
        {
            get { return mailingAddress; }
            private set { SetProperty(ref mailingAddress, value); }
        }

        /// <summary>
        /// Each navigation command is built on every read and pushes a fresh page instance.
        /// </summary>
        public virtual ICommand OnPayMyBillClicked => new Command(sender =>
            Navigation.PushAsync(new PayMyBillPage()));

        public virtual ICommand OnTechSupportClicked => new Command(sender =>
            Navigation.PushAsync(new TechSupportPage()));

        public virtual ICommand OnGiveFeedbackClicked => new Command(sender =>
            Navigation.PushAsync(new FeedbackPage()));

        protected override async Task CustomLoadAsync()
        {
            var serviceInfoResult = await memberDetailsService.GetCustomerServiceInformationAsync(session.AccessToken, session.ActiveMemberNumber);

            // On a rejected result the method returns before any property or command is set,
            // leaving every flag false and the commands declared here null.
            if (!Validate(serviceInfoResult))
            {
                return;
            }

            var customerServiceInfo = serviceInfoResult.Model;

            // Each text is copied as-is and its flag is true only for non-blank text, so
            // whitespace-only values are stored but hidden.
            ContactInstructions = customerServiceInfo.ContactInstructions;
            HasContactInstructions = !string.IsNullOrWhiteSpace(customerServiceInfo.ContactInstructions);

            Hours = customerServiceInfo.Hours;
            HasHours = !string.IsNullOrWhiteSpace(customerServiceInfo.Hours);

            // The text is always built and null parts become empty strings, so the flag below
            // decides visibility: with Tty "711" and both relay fields null, TtyText is "TTY: 711
            // : " and HasTtyText is true because any one non-blank part is enough.
            TtyText = "TTY: " + customerServiceInfo.Tty + " " + customerServiceInfo.TtyRelayDescription + ": " + customerServiceInfo.TtyRelay;
            HasTtyText = !string.IsNullOrWhiteSpace(customerServiceInfo.Tty) || !string.IsNullOrWhiteSpace(customerServiceInfo.TtyRelayDescription)
                         || !string.IsNullOrWhiteSpace(customerServiceInfo.TtyRelay);

            // These two flags use the same tests as HasPhone and HasEmail below, so each pair
            // always agrees.
            HasCustomerServiceEmail = !string.IsNullOrWhiteSpace(customerServiceInfo.Email);
            HasCustomerServicePhone = !string.IsNullOrWhiteSpace(customerServiceInfo.Phone);

            // HasMailingAddress tests the source address object rather than the formatted string,
            // so a non-null address shows even if it formats to empty text.
            MailingAddress = customerServiceInfo.MailingAddress?.ToAddressString();
            HasMailingAddress = customerServiceInfo.MailingAddress != null;

            Phone = customerServiceInfo.Phone;
            Email = customerServiceInfo.Email;

            HasPhone = !string.IsNullOrWhiteSpace(customerServiceInfo.Phone);
            HasEmail = !string.IsNullOrWhiteSpace(customerServiceInfo.Email);

            // Opens the feedback form in the browser, the same command FeedbackPageViewModel
            // builds.
            OnFeedbackClicked = new Command(() => { launcher.Browse("https://talvivio.tfaforms.net/f/memberfeedback"); });

            // Chosen per platform on each load: iOS opens the store review action, Android the
            // store listing, and any other platform leaves OnRateAppClicked null.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    string appStoreUrl = string.Format(
                        "itms-apps://itunes.apple.com/app/id{0}?action=write-review",
                        "APP_STORE_APP_ID");
                    OnRateAppClicked = new Command(() => { launcher.Browse(appStoreUrl); });
                    break;
                case Device.Android:
                    string playStoreUrl = "http://play.google.com/store/apps/details?id=org.TalviVio.MemberApp";
                    OnRateAppClicked = new Command(() => { launcher.Browse(playStoreUrl); });
                    break;
            }

            HasTechEmail = !string.IsNullOrWhiteSpace(customerServiceInfo.TechSupportEmail);
            // Each contact command captures customerServiceInfo, so clicks use the values from the
            // most recent successful load; tech and customer service emails share the subject
            // "Help me with..." and the body from GetEmailBody.
            OnEmailTechClicked = new Command(() => { launcher.Email(customerServiceInfo.TechSupportEmail, "Help me with...", GetEmailBody()); });

            HasTechPhone = !string.IsNullOrWhiteSpace(customerServiceInfo.TechSupportPhone);
            // The command is replaced even when HasTechPhone is false, so the view relies on the
            // flag to hide it.
            OnCallTechClicked = new Command(() => { launcher.Call(customerServiceInfo.TechSupportPhone); });

            OnEmailClicked = new Command(() => { launcher.Email(customerServiceInfo.Email, "Help me with...", GetEmailBody()); });

            OnCallClicked = new Command(() => { launcher.Call(customerServiceInfo.Phone); });
        }
    }
}
