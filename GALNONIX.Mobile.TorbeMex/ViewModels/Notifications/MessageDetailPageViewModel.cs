/*
 * Displays one question thread as a list of messages and marks unread messages from others as
 * read. CustomLoadAsync fetches the thread for QuestionId, rebuilds Messages from scratch, and
 * sets each row's reply and expansion state. It then awaits one mark-as-read call per qualifying
 * message, in list order. On iOS every row is expanded. Elsewhere rows expand on tap, and a static
 * shared selection collapses the previously expanded row.
 */
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Threading.Tasks;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Notifications;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;
using AddMessagePage = GALNONIX.Mobile.TorbeMex.Views.Notifications.AddMessagePage;
using GALNONIX.Api.Members.Contracts;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Notifications
{
    public class MessageDetailPageViewModel : BaseNavBarViewModel
    {
        private readonly string accessToken;
        private readonly string activeMemberNumber;
        private readonly int? activeUserId;
        private readonly IQuestionService questionService;

        private readonly bool isIos;

        public MessageDetailPageViewModel() : this(new DependencyServiceWrapper())
        {
        }

        /// <summary>
        /// Session values and services are captured once here, so this instance never sees a later
        /// session change.
        /// </summary>
        public MessageDetailPageViewModel(IDependencyService dependencyService)
        {
            ShowFooter = true;
            ShowBackIcon = true;

            var session = dependencyService.Get<Session>();
            this.accessToken = session.AccessToken;
            this.activeMemberNumber = session.ActiveMemberNumber;
            this.activeUserId = session.ActiveUserId;
            this.questionService = dependencyService.Get<IQuestionService>();
            isIos = dependencyService.Get<IDeviceInfo>().GetOperatingSystemType() == "iOS";
        }

        /// <summary>
        /// CustomLoadAsync reads this to choose which thread to fetch, so it needs to be set before
        /// the load runs.
        /// </summary>
        public int QuestionId { get; set; }

        private ObservableCollection<MessageDetailViewModel> messages = new ObservableCollection<MessageDetailViewModel>();
        public ObservableCollection<MessageDetailViewModel> Messages
        {
            get { return messages; }
            private set { SetProperty(ref messages, value); }
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { SetProperty(ref isRefreshing, value); }
        } 

        public ICommand RefreshCommand => new Command(async () =>
        {
            IsRefreshing = !isIos;

            // Refresh reruns the full load, which clears and rebuilds the list.
            await CustomLoadAsync();   

            IsRefreshing = false;
        } );

        protected override async Task CustomLoadAsync()
        {
            var questionResults = await questionService.GetQuestion(accessToken, activeMemberNumber, QuestionId, false);
            if (!Validate(questionResults))
            {
                return;
            }
            
            var question = questionResults.Model;            
            
            // Only the first message written by someone other than the active user can show a
            // reply button. If the thread contains only the member's messages, replyMessageId is
            // null and no row shows one.
            var replyMessageId = question.FirstOrDefault(m => m.UserId != activeUserId)?.Id;

            Messages.Clear();

            foreach (var message in question)
            {
                var messageViewModel = new MessageDetailViewModel(message);
                // For example, with messages by the member, then staff, then staff, only the
                // second row qualifies, and only while it is not resolved.
                messageViewModel.ShowReply = message.Id == replyMessageId && !message.IsResolved;
                // The foreach variable is fresh on each iteration, so each reply command passes
                // its own message's author name.
                messageViewModel.ReplyCommand = new Command(() => Navigation.PushAsync(new AddMessagePage(QuestionId, message.UserName)));
                messageViewModel.ShowDetail = isIos;
                Messages.Add(messageViewModel);

                // Messages already read, or written by the active user, need no server call.
                // Others are marked one at a time, so a long unread thread delays the end of
                // loading.
                if (message.IsRead || message.UserId == activeUserId)
                {
                    continue;
                }

                await questionService.MarkMessageAsRead(accessToken, activeMemberNumber, message.Id);
            }
        }
    }

    public class MessageDetailViewModel : ObservableObject
    {
        /// <summary>
        /// This is static, so a single selection is shared by every row on every detail page rather
        /// than per list.
        /// </summary>
        public static MessageDetailViewModel PreviouslySelectedViewModel { get; set; }

        public MessageDetailViewModel(QuestionMessage contract) : this(new DependencyServiceWrapper(), contract)
        {  
        }

        public MessageDetailViewModel(IDependencyService dependencyService, QuestionMessage contract)
        {
            var userId = dependencyService.Get<Session>().ActiveUserId;
            var themer = dependencyService.Get<Themer>();
            isIos = dependencyService.Get<IDeviceInfo>().GetOperatingSystemType() == "iOS";

            var isMemberMessage = contract.UserId == userId;

            MessageId = contract.Id;
            UserId = contract.UserId;
            LongDate = contract.Date.ToString("MMM d, yyyy");
            ShortDate = contract.Date.ToString("MMM d");
            User = isMemberMessage ? contract.UserName : contract.UserName + " - " + contract.Department;
            Subject = contract.Category?.ToSubString(32);
            Message = contract.Message;
            MessagePreview = contract.Message?.ToSubString(32);
            ImageSource = themer.GetImageSource((isMemberMessage) ? "user.png" : "servicer.png");
        }

        private readonly bool isIos;

        public int MessageId { get; private set; }
        public int UserId { get; private set; }
        public string LongDate { get; private set; }
        public string ShortDate { get; private set; }
        public string User { get; private set; }
        public string Subject { get; private set; }
        public string Message { get; private set; }
        public string MessagePreview { get; private set; }
        public ImageSource ImageSource { get; private set; }
        
        private ICommand replyCommand;
        public ICommand ReplyCommand
        {
            get { return replyCommand; }
            set { SetProperty(ref replyCommand, value); }
        }

        private bool showDetail;
        public bool ShowDetail
        {
            get { return showDetail; }
            set { SetProperty(ref showDetail, value); }
        }

        private bool showReply;
        public bool ShowReply
        {
            get { return showReply; }
            set { SetProperty(ref showReply, value); }
        }
                
        public ICommand OnMessageClicked => new Command<object>((stackLayout) =>
        {
            // On iOS the page keeps every row expanded, so taps do nothing.
            if (isIos)
            {
                return;
            }

            if (PreviouslySelectedViewModel != null)
            {
                // Tapping the row that is already selected returns without toggling, so that row
                // stays expanded.
                if (this == PreviouslySelectedViewModel)
                {
                    return;
                }
                else
                {
                    // Collapsing the previous row means taps leave at most one row expanded.
                    PreviouslySelectedViewModel.ShowDetail = false;
                }
            }

            // A row that reaches this point is normally collapsed, because the previous selection
            // was collapsed above, so the toggle expands it.
            ShowDetail = !ShowDetail;
            
            PreviouslySelectedViewModel = this;
        });
    }
}
