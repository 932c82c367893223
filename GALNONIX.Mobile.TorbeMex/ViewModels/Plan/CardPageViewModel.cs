/*
 * Backs the ID card page. On load it asks the wallet service whether the card can be sent to a
 * device wallet, picks which member's card to show, fetches the card images and places them into
 * the front and back Image controls the page supplies. Changing the selected member reloads
 * everything for that member. The send-to-wallet command fetches a platform-specific wallet card,
 * stores its token and card on the wallet API object, then asks that object to send it, showing
 * any error in an alert. Tapping a side opens ZoomCardPage on that side.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using System.Threading.Tasks;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Views.CoveredMembers;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Plan
{
    // ReSharper disable once UnusedMember.Global
    public class CardPageViewModel : BaseNavBarViewModel
    {
        #region Private Fields

        private readonly IWalletService walletService;
        private readonly IWalletApi walletApi;
        private readonly Session session;
        private readonly ICardService cardService;
        private readonly UserAnalytics userAnalytics;

        #endregion

        #region Constructor

        /// <summary>
        /// Resolves services through the DependencyService wrapper; the other constructor accepts
        /// any IDependencyService.
        /// </summary>
        public CardPageViewModel() : this(new DependencyServiceWrapper())
        { }

        public CardPageViewModel(IDependencyService dependencyService)
        {
            // Injected
            walletService = dependencyService.Get<IWalletService>();
            walletApi = dependencyService.Get<IWalletApi>();
            session = dependencyService.Get<Session>();
            cardService = dependencyService.Get<ICardService>();
            userAnalytics = dependencyService.Get<UserAnalytics>();

            // Initialize nav bar details
            HeaderText = "ID Card";
            ShowBackIcon = true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Null until a caller sets it or the first load picks a member; later loads keep it unless
        /// given another number.
        /// </summary>
        public string CurrentMemberNumber { get; set; }

        /// <summary>
        /// The page must assign these controls before loading, because load writes image sources
        /// and visibility into them directly.
        /// </summary>
        public Image FrontImage { get; set; }
	    public Image BackImage { get; set; }

	    public StackLayout FrontStackLayout { get; set; }
	    public StackLayout BackStackLayout { get; set; }

        #endregion

        #region Protected Interface

        protected override Task CustomLoadAsync()
        {
            return  CustomLoadAsync(CurrentMemberNumber);
        }

        protected async Task CustomLoadAsync(string memberNumber)
        {
            var canSendToWalletResult = await walletService.CanSendToWalletAsync();
            // An error result or a false model both leave the wallet option off.
            CanSendToWallet = !Error.IsError(canSendToWalletResult) && canSendToWalletResult.Model;
            // A star width gives the wallet column its share of the row, while zero width
            // collapses it, hiding the button when sending is not possible.
            SendToWalletColumnDefinition = CanSendToWallet ? StringExtensions.GetGridLength("*") : StringExtensions.GetGridLength("0");

            // The member comes from the argument first, then the member already shown, then the
            // session's active member. For example, a first load with nothing set shows the active
            // member, and a later null selection keeps the current one.
            CurrentMemberNumber = memberNumber ?? CurrentMemberNumber ?? session.ActiveMemberNumber;

            Errorable<Assets> assetsErrorable = await cardService.GetCardImagesAsync(session.AccessToken, CurrentMemberNumber);
            // When validation fails, the image controls keep whatever they showed before.
            if (!Validate(assetsErrorable))
            {
                return;
            }

            // Index 0 is the front and 1 the back; a side with no image hides its layout instead
            // of showing an empty frame.
            FrontStackLayout.IsVisible = ZoomCardPageViewModel.TrySetImage(assetsErrorable, FrontImage, 0);
            BackStackLayout.IsVisible = ZoomCardPageViewModel.TrySetImage(assetsErrorable, BackImage, 1);
        }

        #endregion

        #region Properties

        public bool CanSendToWallet
        {
            get { return canSendToWallet; }
            set { SetProperty(ref canSendToWallet, value); }
        }
        private bool canSendToWallet;

        public object SendToWalletColumnDefinition
        {
            get { return sendToWalletColumnDefinition; }
            set { SetProperty(ref sendToWalletColumnDefinition, value); }
        }
        private object sendToWalletColumnDefinition;

        #endregion

        #region Commands

        public ICommand SelectedMemberChanged
        {
            get
            {
                return new Xamarin.Forms.Command(async (arg) =>
                {
                    IsLoading = true;
                    // An argument that is not an AccountMemberModel, or one without a number,
                    // becomes null, so the current member is reloaded.
                    var selectedMember = arg as AccountMemberModel;
                    await CustomLoadAsync(selectedMember?.MobileMemberDemographics?.Number);
                    IsLoading = false;
                });
            }
        }

        public ICommand OnSendToWallet
        {
            get
            {
                return new Command(async (arg) =>
                {
                    IsLoading = true;

                    // Clearing first keeps a previous card's token and card from being reused if
                    // this fetch fails.
                    walletApi.Jwt = null;
                    walletApi.Card = null;

                    // Get the wallet card from the GALNONIX API

                    var targetPlatform = PlatformType.Android;
                    // Any platform other than Android or iOS keeps the Android default.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            targetPlatform = PlatformType.Android;
                            break;
                        case Device.iOS:
                            targetPlatform = PlatformType.Ios;
                            break;
                    }

                    var getCard = walletService.GetWalletIdCard(session.AccessToken, CurrentMemberNumber, targetPlatform);
                    // After WhenAll the single task has finished, so reading Result below does not
                    // block.
                    await Task.WhenAll(getCard);

                    var cardResponseErrorable = getCard.Result;
                    if (!Validate(cardResponseErrorable))
                    {
                        return;
                    }

                    var response = cardResponseErrorable.Model;

                    walletApi.Jwt = response.Jwt;
                    walletApi.Card = response.Card;

                    // A successful call can still carry its own error list; only the first entry
                    // is shown, and the card is not sent.
                    if (response.Errors.Any())
                    {
                        IsLoading = false;
                        var error = response.Errors.FirstOrDefault();
                        await DisplayAlertAction("Error", error, "OK");
                        return;
                    }

                    // Send the card to the wallet and get back the id

                    var errorMessage = walletApi.SendToWallet();

                    // Show errors in addition to IsLoading = false here because this function returns early with an error
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        IsLoading = false;
                        await DisplayAlertAction("Error", errorMessage, "OK");
                        return;
                    }

                    IsLoading = false;
                });
            }
        }
        public ICommand OnFrontImageClick
        {
            get
            {
                // Index 0 opens the zoom page on the front, matching the image order used by
                // TrySetImage.
                return new Command(()=>Navigation.PushAsync(new Views.Plan.ZoomCardPage(0, CurrentMemberNumber)));
            }
        }
	    public ICommand OnBackImageClick
	    {
	        get
	        {
	            // Index 1 opens the zoom page on the back.
	            return new Command(() => Navigation.PushAsync(new Views.Plan.ZoomCardPage(1, CurrentMemberNumber)));
	        }
	    }

	    public ICommand OnViewInfo
	    {
	        get
	        {
	            return new Command<object>(s =>
                {
                    // Shows demographics for the member whose card is displayed; the command
                    // parameter is ignored.
                    Navigation.PushAsync(new FamilyDemographicsPage(CurrentMemberNumber));
	            });
	        }
	    }

        #endregion
    }
}
