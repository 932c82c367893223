/*
 * Builds, in the page constructor, the row template for MidlevelList: each row stacks a
 * one-unit-high divider colored from the app's "Gray2" resource above a black medium-size label
 * with vertical margins.
 */
using Newtonsoft.Json;

using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Api.Contracts;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.ViewModels.Care;

namespace GALNONIX.Mobile.TorbeMex.Views.Care 
{
	public partial class DoctorDetailPage : BaseContentPage 
	{
		public DoctorDetailPage()
		{
			InitializeComponent();
			// The template is assigned after InitializeComponent, which loads the page's XAML.
			MidlevelList.ItemTemplate = new DataTemplate(() =>
			{
				var grayLine = new BoxView
				{
					HeightRequest = 1,
					Color = (Color)Xamarin.Forms.Application.Current.Resources["Gray2"]
				};

				var nameLabel = new Label()
				{
					FontSize = (double)(new FontSizeConverter()).ConvertFromInvariantString("Medium"),
					TextColor = Color.Black,
					Margin = new Thickness(0, 13, 0, 13)
				};
				// Binding path "." binds the label to the row's item itself, so each item is shown
				// as its text value.
				nameLabel.SetBinding(Label.TextProperty, ".");

				return new ViewCell()
				{
					View = new StackLayout()
					{
						Orientation = StackOrientation.Vertical,
						Padding = new Thickness(0, 0, 0, 0),
						Spacing = 0,

						Children =
						{
							grayLine,

							nameLabel
						}
					}
				};
			});
		}
	}
}
