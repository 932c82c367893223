/*
 * Handles the screen shown after a question is sent, with header and footer hidden: one command
 * opens a new question form, the other returns to the navigation root.
 */
using GALNONIX.Mobile.TorbeMex.Views.Contact;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Contact
{
    public class QuestionConfirmationPageViewModel : BaseNavBarViewModel
    {
        public QuestionConfirmationPageViewModel ()
        {
            ShowHeader = false;
            ShowFooter = false;
        }

        public ICommand OnAskAnotherClicked
        {
            get
            {
                return new Command (async () =>
                {
                    // Pushes rather than pops, so this confirmation page stays on the stack
                    // beneath the new form.
                    await Navigation.PushAsync (new AskAQuestionPage ());
                });
            }
        }

        public ICommand OnContinueClicked
        {
            get
            {
                return new Command (async () =>
                {
                    await Navigation.PopToRootAsync ();
                });
            }
        }
    }
}
