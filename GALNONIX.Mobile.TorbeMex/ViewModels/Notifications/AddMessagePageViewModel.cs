/*
 * Collects a reply to a question and submits it through the question service. Submitting first
 * checks that a message was entered, then shows a loading state. It sends the text with the
 * session's access token, active member number and QuestionId. On success it pops the page; on
 * failure it shows the service's user-friendly error.
 */
using System;
using System.Windows.Input;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Notifications
{
    public class AddMessagePageViewModel : BaseNavBarViewModel
    {
        private string to;
        public string To
        {
            get { return to; }
            set { SetProperty(ref to, value); }
        }

        public int QuestionId { get; set; }

        private string message;
        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

        private string messageError;
        public string MessageError
        {
            get { return messageError; }
            set { SetProperty(ref messageError, value); }
        }

        /// <summary>
        /// The parameterless constructor uses the real dependency service. The other constructor
        /// lets callers supply their own service resolver.
        /// </summary>
        public AddMessagePageViewModel() : this(new DependencyServiceWrapper())
        {            
        }

        public AddMessagePageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            HeaderText = "New Message";
            ShowFooter = false;
            ShowBackIcon = true;
        }

	    public ICommand OnSubmitClicked => new Command(async () =>
	    {   
            MessageError = ValidationHelpers.GetRequiredValidationError(Message, nameof(Message));
            // A non-empty error means validation failed, so nothing is sent and the loading state
            // is never set.
            if (!string.IsNullOrEmpty(MessageError))
            {
                return;
            }
		    
		    IsLoading = true;

		    var session = dependencyService.Get<Session>();
            var response = await dependencyService.Get<IQuestionService>().AddMessage(session.AccessToken, session.ActiveMemberNumber, QuestionId, Message);
            if (Error.IsError(response))
            {
                MessageError = response.UserFriendlyError;
		        // IsLoading is cleared only on failure; on success the page is popped instead.
		        IsLoading = false;
                return;
            }

            await Navigation.PopAsync();
        });
    }
}
