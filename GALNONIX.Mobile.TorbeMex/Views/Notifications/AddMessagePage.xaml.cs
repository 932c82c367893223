/*
 * Sets up a message page for the given question id and recipient, passing both to its view model,
 * then loads data and focuses the editor the first time the page appears.
 */
using System;
using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddMessagePage : BaseContentPage
	{
	    public AddMessagePage(int questionId, string to)
	    {
	        InitializeComponent();
            viewModel.Navigation = Navigation;
            viewModel.QuestionId = questionId;
            viewModel.To = "To: " + to;

	        FirstAppearing += async (s, e) =>
	        {
	            // The load is awaited before the keyboard is requested, so the editor only takes
	            // focus after loading finishes.
	            await viewModel.LoadAsync();
                await editor.TryShowKeyboardAsync();
            };
	    }
	}
}
