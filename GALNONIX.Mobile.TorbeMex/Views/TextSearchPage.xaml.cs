/*
 * Code-behind for a search page: after its XAML loads, the FirstAppearing event asks the boxed
 * entry to try showing the keyboard.
 */
using System;
using System.Net.Http;
using Microsoft.AppCenter.Crashes;
using GALNONIX.Mobile.TorbeMex.ViewModels;
using GALNONIX.Mobile.Shared.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TextSearchPage : BaseContentPage
	{
		public TextSearchPage()
		{
			InitializeComponent();

			FirstAppearing += async (s, e) =>
			{
				await boxedEntry.TryShowKeyboardAsync();
			};
		}
	}
}
