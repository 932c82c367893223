using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using GALNONIX.Mobile.TorbeMex.Views.Notifications;
using GALNONIX.Mobile.TorbeMex.Views.Plan;
using GALNONIX.Mobile.TorbeMex.Views.More;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    /// <summary>
    /// Base for pages with the header and bottom nav bar. It holds tab icons and colours, unread
    /// dots, header and footer visibility, and the load, error and retry overlay driven by
    /// LoadAsync and Validate.
    /// </summary>
    public abstract class BaseNavBarViewModel : ObservableObject
    {
        /// <summary>
        /// Seeded from the static flags so a page built after an unread event still shows the dot.
        /// After that each instance keeps its own value.
        /// </summary>
        private bool showHomeUnreadIndicator = staticShowHomeUnreadIndicator;
        private bool showActivityUnreadIndicator = staticShowActivityUnreadIndicator;
        private bool isHeaderText = true;
        private bool showHeader = true;
        private bool showHeaderBottomDividerBar = true;
        private bool showFooter = true;

        private bool isLoadingActivityIndicator = true;
        private bool isLoadingRetryEnabled = true;
        private bool isLoadingLoginEnabled = true;
        /// <summary>
        /// Starts true so the activity indicator shows until the first LoadAsync finishes.
        /// </summary>
        private bool isLoading = true;

        protected readonly IDependencyService dependencyService;
        private readonly IMemberDetailsService memberDetailsService;
        private readonly NavBarHelper navbarHelper;
        private readonly Themer themer;

        /// <summary>
        /// Static and shared by every page. A command queued here runs once, in the next LoadAsync
        /// of whichever page loads.
        /// </summary>
        public static Func<Task<string>> PushNotificationCommand;
        public static bool RunPushNotificationCommand;
        /// <summary>
        /// One-shot flag: the next back press goes to Home instead of popping, then clears the
        /// flag.
        /// </summary>
        public static bool BackButtonNavigatesHome;

        /// <summary>
        /// Does nothing by default. Pages replace it to show real alerts.
        /// </summary>
        public virtual Func<string, string, string, Task> DisplayAlertAction { get; set; } = (title, message, cancel) => Task.CompletedTask;

        public BaseNavBarViewModel() : this(new DependencyServiceWrapper())
        {
        }

        public BaseNavBarViewModel(IDependencyService dependencyService)
        {
            this.dependencyService = dependencyService;

            themer = dependencyService.Get<Themer>();

            navbarHelper = dependencyService.Get<NavBarHelper>();
            memberDetailsService = dependencyService.Get<IMemberDetailsService>();

            // Both start as back navigation. Pages may replace the action command.
            NavBarActionCommand = BackCommand;
            NavBarBackCommand = BackCommand;

            // Reads Session.ActiveBottomNav during construction, so the tab must be set before the
            // page's view model is built. The nav commands below do that first.
            SetActiveIconColor();

            // Subscribed per instance. The static flag is also set so that pages built later start
            // with the dot shown.
            GlobalResourcesHelper.Current.NewUnreadHomeItem += (s, e) =>
            {
                staticShowHomeUnreadIndicator = true;
                ShowHomeUnreadIndicator = true;
            };

            GlobalResourcesHelper.Current.NewUnreadActivityItem += (s, e) =>
            {
                staticShowActivityUnreadIndicator = true;
                ShowActivityUnreadIndicator = true;
            };
        }
        
        #region Icon Colors
        private Color navBarHomeColor;
        private string navBarHomeIcon;
        private Color navBarCareColor;
        private string navBarCareIcon;
        private Color navBarPlanColor;
        private string navBarPlanIcon;
        private Color navBarActivityColor;
        private string navBarActivityIcon;
        private Color navBarMoreColor;
        private string navBarMoreIcon;
        #endregion

        #region Navbar Commands
        /// <summary>
        /// Each tab records itself as active before building its page, because the new page's view
        /// model reads that to highlight its icon. Assigning MainPage then discards the current
        /// stack.
        /// </summary>
        public virtual ICommand NavBarHomeCommand => new Command(() =>
        {
            // Clears only the shared flag used to seed new pages. Dots on view models that already
            // exist are not changed here.
            staticShowHomeUnreadIndicator = false;
            DependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Home;
            Application.Current.MainPage = new NavigationPage(new HomePage());
        });

        public virtual ICommand NavBarCareCommand => new Command(() =>
        {
            DependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Care;
            Application.Current.MainPage = new NavigationPage(new GetCarePage());
        });

        public virtual ICommand NavBarPlanCommand => new Command(() =>
        {
            DependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Plan;
            Application.Current.MainPage = new NavigationPage(new MyPlanPage());
        });

        public virtual ICommand NavBarActivityCommand => new Command(() =>
        {
            staticShowActivityUnreadIndicator = false;
            DependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Activity;
            Application.Current.MainPage = new NavigationPage(new ActivitiesPage());
        });

        public virtual ICommand NavBarMoreCommand => new Command(() =>
        {
            DependencyService.Get<Session>().ActiveBottomNav = BottomNavType.More;
            Application.Current.MainPage = new NavigationPage(new MorePage());
        });

        /// <summary>
        /// The inbox counts as the Activity tab but is pushed on the current stack instead of
        /// replacing it.
        /// </summary>
        public virtual ICommand NavBarInboxCommand => new Command(async () =>
        {
            DependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Activity;
            await Navigation.PushAsync(new InboxPage());
        });
        
        private ICommand navBarActionCommand;
        public ICommand NavBarActionCommand
        {
            get { return navBarActionCommand; }
            set { SetProperty(ref navBarActionCommand, value); }
        }
        
        private ICommand navBarBackCommand;
        public ICommand NavBarBackCommand
        {
            get { return navBarBackCommand; }
            set { SetProperty(ref navBarBackCommand, value); }
        }

        /// <summary>
        /// Rebuilt on every read. A null Navigation turns either branch into a no-op instead of
        /// throwing.
        /// </summary>
        private ICommand BackCommand => new Command(async () =>
        {
            if (BackButtonNavigatesHome)
            {
                // Cleared before navigating so only this one back press goes home.
                BackButtonNavigatesHome = false;
                DependencyService.Get<Session>().ActiveBottomNav = BottomNavType.Home;
                await (Navigation?.AsyncPopAllTo(new HomePage()) ?? Task.CompletedTask);
            }
            else
            {
                Navigation?.PopAsync();
            }
        });
        
        public Color NavBarHomeColor
        {
            get { return navBarHomeColor; }
            set { SetProperty(ref navBarHomeColor, value); }
        }

        public string NavBarHomeIcon
        {
            get { return navBarHomeIcon; }
            set { SetProperty(ref navBarHomeIcon, value); }
        }

        public Color NavBarCareColor
        {
            get { return navBarCareColor; }
            set { SetProperty(ref navBarCareColor, value); }
        }

        public string NavBarCareIcon
        {
            get { return navBarCareIcon; }
            set { SetProperty(ref navBarCareIcon, value); }
        }

        public Color NavBarPlanColor
        {
            get { return navBarPlanColor; }
            set { SetProperty(ref navBarPlanColor, value); }
        }

        public string NavBarPlanIcon
        {
            get { return navBarPlanIcon; }
            set { SetProperty(ref navBarPlanIcon, value); }
        }

        public Color NavBarActivityColor
        {
            get { return navBarActivityColor; }
            set { SetProperty(ref navBarActivityColor, value); }
        }

        public string NavBarActivityIcon
        {
            get { return navBarActivityIcon; }
            set { SetProperty(ref navBarActivityIcon, value); }
        }

        public Color NavBarMoreColor
        {
            get { return navBarMoreColor; }
            set { SetProperty(ref navBarMoreColor, value); }
        }

        public string NavBarMoreIcon
        {
            get { return navBarMoreIcon; }
            set { SetProperty(ref navBarMoreIcon, value); }
        }
        
        private static bool staticShowHomeUnreadIndicator;
        public bool ShowHomeUnreadIndicator
        {
            get { return showHomeUnreadIndicator; }
            set { SetProperty(ref showHomeUnreadIndicator, value); }
        }
        
        private static bool staticShowActivityUnreadIndicator;
        public bool ShowActivityUnreadIndicator
        {
            get { return showActivityUnreadIndicator; }
            set { SetProperty(ref showActivityUnreadIndicator, value); }
        }
        #endregion

        #region Header
        private string headerText;
        public string HeaderText
        {
            get { return headerText; }
            set { SetProperty(ref headerText, value); }
        }

        public bool IsHeaderText
        {
            get { return isHeaderText; }
            set { SetProperty(ref isHeaderText, value); }
        }
        
        private ImageSource headerImage;
        private bool isHeaderImage;
        /// <summary>
        /// Static, so one account model is shared by every page. A set from any page changes it for
        /// all.
        /// </summary>
        private static AccountSwitcherModel accountSwitcherModel;

        public ImageSource HeaderImage
        {
            get { return headerImage; }
            set { SetProperty(ref headerImage, value); }
        }

        public bool IsHeaderImage
        {
            get { return isHeaderImage; }
            set { SetProperty(ref isHeaderImage, value); }
        }

        public AccountSwitcherModel AccountSwitcherModel
        {
            // The first read waits synchronously for the member fetch. A null result is not kept,
            // so the fetch runs again on the next read.
            get { return accountSwitcherModel ?? (accountSwitcherModel = GetAccountSwitcherModel()); }
            set { SetProperty(ref accountSwitcherModel, value); }
        }

        public bool ShowHeader
        {
            get { return showHeader; }
            set { SetProperty(ref showHeader, value); }
        }

        public bool ShowHeaderBottomDividerBar
        {
            get { return showHeaderBottomDividerBar; }
            set { SetProperty(ref showHeaderBottomDividerBar, value); }
        }
        #endregion

        #region Footer
        public bool ShowFooter
        {
            get { return showFooter; }
            set { SetProperty(ref showFooter, value); }
        }
        #endregion

        #region Top Navbar
        private bool showBackButton;
        public bool ShowBackIcon
        {
            get { return showBackButton; }
            set { SetProperty(ref showBackButton, value); }
        }

        private string backButtonText;
        public string BackButtonText { 
            get { return backButtonText; }
            set { SetProperty(ref backButtonText, value); }
        }

        private bool showInboxIcon;
        public bool ShowInboxIcon
        {
            get { return showInboxIcon; }
            set { SetProperty(ref showInboxIcon, value); }
        }

        private bool showInboxUnreadIndicator;
        public bool ShowInboxUnreadIndicator
        {
            get { return showInboxUnreadIndicator; }
            set { SetProperty(ref showInboxUnreadIndicator, value); }
        }

        private string actionButtonText;
        public string ActionButtonText
        {
            get { return actionButtonText; }
            set { SetProperty(ref actionButtonText, value); }
        }
        #endregion

        #region Theming
        /// <summary>
        /// Two theme types both count as Sytato.
        /// </summary>
        public bool IsSytato => themer?.CurrentThemeType == ThemeType.SytatoAr || themer?.CurrentThemeType == ThemeType.SytatoCareForever;
        public bool M2S => themer?.CurrentThemeType == ThemeType.M2S;
        public bool MOH => themer?.CurrentThemeType == ThemeType.M2S;
        public bool MOS => themer?.CurrentThemeType == ThemeType.M2S;
        public bool MFA => themer?.CurrentThemeType == ThemeType.MFA;
        #endregion

        #region Loading

        public bool IsLoadingActivityIndicator
        {
            get { return isLoadingActivityIndicator; }
            private set { SetProperty(ref isLoadingActivityIndicator, value); }
        }

        public bool IsLoadingRetryEnabled
        {
            get { return isLoadingRetryEnabled; }
            set { SetProperty(ref isLoadingRetryEnabled, value); }
        }

        private bool isLoadingRetryVisible;
        public bool IsLoadingRetryVisible
        {
            get { return isLoadingRetryVisible; }
            private set { SetProperty(ref isLoadingRetryVisible, value); }
        }

        public bool IsLoadingLoginEnabled
        {
            get { return isLoadingLoginEnabled; }
            private set { SetProperty(ref isLoadingLoginEnabled, value); }
        }

        private bool isLoadingLoginVisible;
        public bool IsLoadingLoginVisible
        {
            get { return isLoadingLoginVisible; }
            private set { SetProperty(ref isLoadingLoginVisible, value); }
        }

        private bool isLoadingError;
        public bool IsLoadingError
        {
            get { return isLoadingError; }
            private set { SetProperty(ref isLoadingError, value); }
        }

        private string loadingError;
        public string LoadingError
        {
            get { return loadingError; }
            private set { SetProperty(ref loadingError, value); }
        }

        private bool isLoadingUnauthorizedError;
        public bool IsLoadingUnauthorizedError
        {
            get { return isLoadingUnauthorizedError; }
            private set { SetProperty(ref isLoadingUnauthorizedError, value); }
        }

        /// <summary>
        /// The indicator is set before IsLoading and IsNotLoading, so all three move together in a
        /// single assignment.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                IsLoadingActivityIndicator = value;
                SetProperty(ref isLoading, value);
                IsNotLoading = !value;
            }
        }

        private bool isNotLoading;
        public bool IsNotLoading
        {
            // Stays false while a load error is shown, even after loading has ended.
            get { return isNotLoading && !IsLoadingError; }
            private set { SetProperty(ref isNotLoading, value); }
        }

        protected virtual Task CustomLoadAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Order: inbox dot, then the queued push command, then the page's own load. If any step
        /// throws, IsLoading stays true.
        /// </summary>
        public async Task LoadAsync()
        {
            IsLoading = true;

            if (ShowInboxIcon)
                await SetInboxUnreadIndicator();

            if (RunPushNotificationCommand)
            {
                // Cleared before the await so a load that starts during the command does not run
                // it a second time.
                RunPushNotificationCommand = false;
                await PushNotificationCommand();
            }

            await CustomLoadAsync();

            IsLoading = false;
        }

        /// <summary>
        /// Hides the error and disables retry against double taps. Validate sets both again if the
        /// reload fails.
        /// </summary>
        public virtual ICommand OnIsLoadingRetryClicked => new Command(async () =>
        {
            IsLoadingError = false;
            IsLoadingRetryEnabled = false;
            await LoadAsync();
        });

        /// <summary>
        /// Drops the current stack for a fresh login page.
        /// </summary>
        public virtual ICommand OnIsLoadingLoginClicked => new Command(() =>
        {
            IsLoadingError = false;
            IsLoadingLoginEnabled = false;
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        });
        #endregion

        /// <summary>
        /// Called with no models, this reports no error and returns true.
        /// </summary>
        public virtual bool Validate(params IError[] models)
        {
            return Validate(models.ToList());
        }
        
        public virtual bool Validate(IError model)
        {
            return Validate(new List<IError>() {model});
        }
        
        /// <summary>
        /// The first friendly message wins. Any unauthorized result shows login instead of retry.
        /// For example, one "Timeout" result plus one unauthorized result gives LoadingError
        /// "Timeout", hides retry and shows login. A null entry in the list throws.
        /// </summary>
        public virtual bool Validate(List<IError> models)
        {
            LoadingError = models.FirstOrDefault(m => m.UserFriendlyError != null)
                ?.UserFriendlyError;
            IsLoadingUnauthorizedError = models.Any(m => m.IsUnauthorizedError);

            IsLoadingError = LoadingError != null || IsLoadingUnauthorizedError;
            if (IsLoadingError)
            {
                // Only switches the indicator off on failure. On success the IsLoading setter
                // handles it.
                IsLoadingActivityIndicator = false;
            }
            
            IsLoadingRetryVisible = LoadingError != null && !IsLoadingUnauthorizedError;
            IsLoadingRetryEnabled = IsLoadingError && LoadingError != null;

            IsLoadingLoginVisible = IsLoadingUnauthorizedError;
            IsLoadingLoginEnabled = IsLoadingError && IsLoadingUnauthorizedError;

            // Every flag is recomputed on each call, so a clean call also clears an earlier error.
            return !IsLoadingError;
        }

        /// <summary>
        /// Get the AccountModel based on the current MemberNumber and AccessToken. Stores the AccountModel as a member field
        /// to avoid the need of another API fetch since this will be used on every page's nav-bar.
        /// Fetch the AccountModel using the current MemberNumber and AccessToken.
        /// </summary>
        private AccountSwitcherModel GetAccountSwitcherModel()
        {
            var memberNumber = Xamarin.Forms.DependencyService.Get<Session>()?.ActiveMemberNumber;
            var accessToken = Xamarin.Forms.DependencyService.Get<Session>()?.AccessToken;

            // No session, member number or token gives null without any fetch.
            if (string.IsNullOrEmpty(memberNumber) || string.IsNullOrEmpty(accessToken))
                return null;

            var mobileMemberErrorable = Task.Run(async () =>
                    await memberDetailsService.GetMobileMemberAsync(accessToken, memberNumber)
                ).Result;

            // A failed fetch also drives this page's error overlay through Validate.
            if (!Validate(mobileMemberErrorable))
            {
                return null;
            }

            var mobileMember = mobileMemberErrorable.Model;
            
            return new AccountSwitcherModel
            {
                MemberNumber = mobileMember.Number,
                PlanName = mobileMember.Plan?.Description,
                PlanType = mobileMember.Plan?.TypeShortDescription
            };
            
        }
        
        /// <summary>
        /// Every tab is reset to gray with its plain icon, then the active tab gets the theme
        /// colour and selected icon. An unset or unlisted tab leaves all of them gray. Session must
        /// be registered.
        /// </summary>
        private void SetActiveIconColor()
        {
            NavBarHomeColor = navbarHelper.NavBarGray;
            NavBarCareColor = navbarHelper.NavBarGray;
            NavBarPlanColor = navbarHelper.NavBarGray;
            NavBarActivityColor = navbarHelper.NavBarGray;
            NavBarMoreColor = navbarHelper.NavBarGray;

            NavBarHomeIcon = navbarHelper.NavBarHomeIcon;
            NavBarCareIcon = navbarHelper.NavBarCareIcon;
            NavBarPlanIcon = navbarHelper.NavBarPlanIcon;
            NavBarActivityIcon = navbarHelper.NavBarActivityIcon;
            NavBarMoreIcon = navbarHelper.NavBarMoreIcon;

            switch (dependencyService.Get<Session>().ActiveBottomNav)
            {
                case BottomNavType.Home:
                    NavBarHomeColor = themer.PrimaryColor;
                    NavBarHomeIcon = navbarHelper.NavBarHomeSelectedIcon;
                    break;
                case BottomNavType.Care:
                    NavBarCareColor = themer.PrimaryColor;
                    NavBarCareIcon = navbarHelper.NavBarCareSelectedIcon;
                    break;
                case BottomNavType.Plan:
                    NavBarPlanColor = themer.PrimaryColor;
                    NavBarPlanIcon = navbarHelper.NavBarPlanSelectedIcon;
                    break;
                case BottomNavType.Activity:
                    NavBarActivityColor = themer.PrimaryColor;
                    NavBarActivityIcon = navbarHelper.NavBarActivitySelectedIcon;
                    break;
                case BottomNavType.More:
                    NavBarMoreColor = themer.PrimaryColor;
                    NavBarMoreIcon = navbarHelper.NavBarMoreSelectedIcon;
                    break;
            }
        }

        /// <summary>
        /// The dot is only ever switched on here, never off. A failed fetch goes through Validate
        /// and so also shows the page's load error.
        /// </summary>
        private async Task SetInboxUnreadIndicator()
        {
            var memberNumber = dependencyService.Get<Session>()?.ActiveMemberNumber;
            var accessToken = dependencyService.Get<Session>()?.AccessToken;
            var questionService = dependencyService.Get<IQuestionService>();

            var questionResponse = await questionService.GetQuestions(accessToken, memberNumber, 1, 20);
            if (Validate(questionResponse) && questionResponse.Model.Any(q => !q.IsRead))
            {
                ShowInboxUnreadIndicator = true;
            }
        }
    }
}
