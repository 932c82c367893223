/*
 * Shows the member's question threads as an inbox and opens a thread's detail page on tap. Pages
 * of summaries come from the question service. AddQuestions merges each page into one collection
 * by Id, replacing existing entries, and re-sorts so the newest last message comes first. The
 * initial load and pull-to-refresh both fetch page 1, while load-more advances the page number and
 * removes its own command once a page comes back empty. InboxViewModel turns one summary into
 * display values, choosing the name text and icon by whether the active user wrote it.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Threading.Tasks;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Contact;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;
using Newtonsoft.Json;
using GALNONIX.Api.Members.Contracts;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Notifications
{
    public class InboxPageViewModel : BaseNavBarViewModel
    {
        private const int FirstPageNumber = 1;
        private const int PageSize = 20;

        /// <summary>
        /// Read once from the device info service. On iOS, the refresh command never turns the
        /// refreshing flag on.
        /// </summary>
        private readonly bool isIos;

        private int pageNumber = FirstPageNumber;
        private ObservableCollection<InboxViewModel> questions = new ObservableCollection<InboxViewModel>();
        public ObservableCollection<InboxViewModel> Questions
        {
            get { return questions; }
            private set { SetProperty(ref questions, value); }
        }

        private bool hasQuestions;
        public bool HasQuestions
        {
            get { return hasQuestions; }
            set { SetProperty(ref hasQuestions, value); }
        }

        private bool showLoadMoreButton;

        public bool ShowLoadMoreButton
        {
            get { return showLoadMoreButton; }
            set { SetProperty(ref showLoadMoreButton, value); }
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { SetProperty(ref isRefreshing, value); }
        }

        public ICommand RefreshCommand => new Command(async () =>
        {
            // Refresh always requests page 1 and merges it without clearing, so threads loaded
            // from later pages stay listed.
            IsRefreshing = !isIos;

            AddQuestions(await GetErrorableQuestionsSummaries(FirstPageNumber));

            IsRefreshing = false;
        });

        public InboxPageViewModel() : this(new DependencyServiceWrapper())
        {
        }
        public InboxPageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            ShowFooter = true;
            ShowBackIcon = true;
            HeaderText = "Messages";
            isIos = this.dependencyService.Get<IDeviceInfo>().GetOperatingSystemType() == "iOS";
            LoadMoreQuestions = new Command(async () => await DoLoadMoreQuestions());
        }

        protected override async Task CustomLoadAsync()
        {
            // Resetting to page 1 makes a reload start over. If validation fails, the existing
            // list is left untouched.
            pageNumber = FirstPageNumber;
            var questionsResult = await GetErrorableQuestionsSummaries(pageNumber);
            if (!Validate(questionsResult))
            {
                return;
            }

            AddQuestions(questionsResult);
        }

        private ICommand loadMoreQuestions;
        public ICommand LoadMoreQuestions
        {
            get { return loadMoreQuestions; }
            private set { SetProperty(ref loadMoreQuestions, value); }
        }

        public ICommand OnAskAnotherClicked => new Command(async () => await Navigation.PushAsync(new AskAQuestionPage()));

        private Task<Errorable<List<QuestionSummary>>> GetErrorableQuestionsSummaries(int pageNum)
        {
            var session = dependencyService.Get<Session>();
            return dependencyService.Get<IQuestionService>().GetQuestions(session.AccessToken, session.ActiveMemberNumber, pageNum, PageSize);
        }

        private void AddQuestions(Errorable<List<QuestionSummary>> errorableQuestionsSummaries)
        {
            // A null result or model is skipped, leaving the list and HasQuestions as they were.
            if (errorableQuestionsSummaries?.Model == null)
            {
                return;
            }

            foreach (var question in errorableQuestionsSummaries.Model)
            {
                // Replacing any entry with the same Id keeps one row per thread. For example, if
                // thread 7 gains a new message and page 1 is refreshed, its old row is swapped for
                // the updated one instead of being duplicated.
                var oldQuestion = Questions.FirstOrDefault(q => q.Id == question.Id);
                if (oldQuestion != null)
                {
                    Questions.Remove(oldQuestion);
                }
                Questions.Add(new InboxViewModel(question, Navigation));
            }

            Questions.Sort(SortByDateDescending);

            HasQuestions = Questions.Any();
        }

        /// <summary>
        /// Compares y to x, which reverses the usual order so the most recent LastMessageDate sorts
        /// first.
        /// </summary>
        private static int SortByDateDescending(InboxViewModel x, InboxViewModel y)
        {
            return y.LastMessageDate.CompareTo(x.LastMessageDate);
        }

        private async Task DoLoadMoreQuestions()
        {
            // With nothing listed, the page number stays the same, so the next fetch retries the
            // current page.
            if (Questions.Any())
            {
                pageNumber++;
            }

            var questions = await GetErrorableQuestionsSummaries(pageNumber);
            AddQuestions(questions);

            // When a page has no items or the fetch failed, the command is set to null, which ends
            // further loading. Bindings see this change through the property setter.
            if ((questions?.Model?.Count ?? 0) <= 0)
            {
                LoadMoreQuestions = null;
            }
        }
    }

    public class InboxViewModel : ObservableObject
    {
        public InboxViewModel(QuestionSummary contract, INavigation navigation) : this(new DependencyServiceWrapper(), contract, navigation)
        {
        }

        public InboxViewModel(IDependencyService dependencyService, QuestionSummary contract, INavigation navigation)
        {
            var userId = dependencyService.Get<Session>().ActiveUserId;
            var themer = dependencyService.Get<Themer>();

            // Compares the summary's author with the active session user. This decides whether the
            // department is appended to the name and which icon is used.
            var isMemberMessage = contract.UserId == userId;

            Id = contract.Id;
            // The string shows only the abbreviated month and day; the full date is kept
            // separately for sorting.
            LastMessageDateString = contract.LastMessageDate.ToString("MMM d");
            LastMessageDate = contract.LastMessageDate;
            User = isMemberMessage ? contract.UserName : contract.UserName + " - " + contract.Department;
            Subject = contract.Category?.ToSubString(32);    
            LastMessage = contract.Message;
            LastMessagePreview = contract.Message?.ToSubString(32);
            IsNewIndicator = !contract.IsRead;
            ImageSource = themer.GetImageSource((isMemberMessage) ? "user.png" : "servicer.png");

            Navigation = navigation;
        }

        public int Id { get; set; }
        public string LastMessageDateString { get; set; }
	    public DateTime LastMessageDate { get; set; }
        public string User { get; set; }
        public string Subject { get; set; }       
        public string LastMessage { get; set; }
        public string LastMessagePreview { get; set; }
        public ImageSource ImageSource { get; private set; }

        private bool isNewIndicator;
        public bool IsNewIndicator
        {
            get { return isNewIndicator; }
	        set { SetProperty(ref isNewIndicator, value); }
        }

        public ICommand OnMessageClicked => new Command(async () =>
	    {	        
            // The new-message indicator is cleared locally before the detail page for this thread
            // Id is pushed.
            IsNewIndicator = false;
            await Navigation.PushAsync(new Views.Notifications.MessageDetailPage(Id));
	    });
    }
}
