/*
 * Shows one question's message detail: the view model gets the page's navigation and question id,
 * then reloads whenever the page appears, and tapped rows resize their cell.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.TorbeMex.ViewModels.Notifications;

namespace GALNONIX.Mobile.TorbeMex.Views.Notifications
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MessageDetailPage : BaseContentPage
	{
		public MessageDetailPage(int questionId)
		{
			InitializeComponent();

			viewModel.Navigation = Navigation;
			viewModel.QuestionId = questionId;

			Appearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}

		void Tapped(object sender, EventArgs args)
		{
			// Only a StackLayout whose parent is a ViewCell gets resized; otherwise the tap does
			// nothing.
			var viewCell = (sender as StackLayout)?.Parent as ViewCell;
			viewCell?.ForceUpdateSize();
		}
	}
}
