/*
 * Builds the doctor detail screen in code as one vertical stack: name, specialties, badges, PCP
 * status and action frames, locations, a "More Information" block and a midlevel provider list,
 * all wrapped in a NavBarLayout. The bindings resolve by property path against the
 * ProviderDetailPageViewModel set as BindingContext, and the static helpers supply shared label,
 * badge and color styling.
 */
using System.Collections.Generic;

using GALNONIX.Mobile.TorbeMex.ViewModels.Care;
using GALNONIX.Mobile.Shared.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
	public partial class DoctorDetailPage : BaseContentPage
	{
		private ProviderDetailPageViewModel viewModel;
		private ListView MidlevelList;

		/// <summary>
		/// The change and add PCP frames both bind to the same OnAddPcpClicked command; which one
		/// appears depends only on PcpChange.ShowChangePcp and PcpChange.ShowAddPcp.
		/// </summary>
		private void InitializeComponent()
		{
			viewModel = new ProviderDetailPageViewModel();
			Title = "Find Doctors";
			BindingContext = viewModel;

			var content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0, 0, 0, 0),
				Spacing = 0
			};

			var doctorName = new Label
			{
				TextColor = Color.Black,
				FontSize = NamedFontSize(NamedSize.Large),
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(16, 53, 16, 0)
			};
			doctorName.SetBinding(Label.TextProperty, "DoctorName");
			content.Children.Add(doctorName);

			var specialties = new Label
			{
				TextColor = ResourceColor("Gray7"),
				FontSize = NamedFontSize(NamedSize.Medium),
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(16, 8, 16, 0)
			};
			specialties.SetBinding(Label.TextProperty, "Specialties");
			content.Children.Add(specialties);

			var badges = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0, 0, 0, 0),
				Spacing = 12,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(16, 24, 16, 0)
			};

			var acceptingBadge = CreateBadge();
			acceptingBadge.SetValue(BadgeView.TextProperty, "Accepting New Patients");
			acceptingBadge.SetBinding(VisualElement.IsVisibleProperty, "IsAcceptingNewPatients");
			badges.Children.Add(acceptingBadge);

			var tierBadge = CreateBadge();
			tierBadge.SetBinding(BadgeView.TextProperty, "TierDescription");
			tierBadge.SetBinding(VisualElement.IsVisibleProperty, "ShowTierDescription");
			badges.Children.Add(tierBadge);

			content.Children.Add(badges);

			var termBadges = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0, 0, 0, 0),
				Spacing = 12,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(16, 8, 16, 0)
			};

			var termBadge = CreateBadge();
			termBadge.HorizontalOptions = LayoutOptions.Center;
			termBadge.SetBinding(BadgeView.TextProperty, "TermDate");
			termBadge.SetBinding(VisualElement.IsVisibleProperty, "ShowTermDateText");
			termBadges.Children.Add(termBadge);

			content.Children.Add(termBadges);

			var pcpStatus = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0),
				Margin = new Thickness(16, 33, 16, 0),
				HorizontalOptions = LayoutOptions.Center,
				Spacing = 10
			};
			pcpStatus.SetBinding(VisualElement.IsVisibleProperty, "ShowPcpChangeStatus");

			var statusLabel = CreateStatusLabel();
			statusLabel.SetBinding(Label.TextProperty, "PcpChangeStatus");
			pcpStatus.Children.Add(statusLabel);

			var statusDescription = CreateStatusLabel();
			statusDescription.SetBinding(Label.TextProperty, "PcpChangeStatusDescription");
			pcpStatus.Children.Add(statusDescription);

			var pendingLabel = CreateStatusLabel();
			pendingLabel.Text = "Status: Pending";
			pcpStatus.Children.Add(pendingLabel);

			content.Children.Add(pcpStatus);

			var changePcpFrame = new Frame
			{
				MinimumHeightRequest = 40,
				HeightRequest = 40,
				Padding = new Thickness(13, 0, 13, 0),
				Margin = new Thickness(16, 33, 16, 0),
				HasShadow = false,
				CornerRadius = 5f,
				IsClippedToBounds = true,
				BackgroundColor = Color.White,
				BorderColor = ThemeColor(),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			changePcpFrame.SetBinding(VisualElement.IsVisibleProperty, "PcpChange.ShowChangePcp");

			var changePcpTap = new TapGestureRecognizer();
			changePcpTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnAddPcpClicked");
			changePcpFrame.GestureRecognizers.Add(changePcpTap);

			var changePcpLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			changePcpLayout.Children.Add(new Label
			{
				Text = "Change Primary Care Physician",
				StyleClass = new List<string> { "link" },
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = NamedFontSize(NamedSize.Small)
			});
			changePcpFrame.Content = changePcpLayout;

			content.Children.Add(changePcpFrame);

			var addPcpFrame = new Frame
			{
				MinimumHeightRequest = 40,
				HeightRequest = 40,
				Padding = new Thickness(13, 0, 13, 0),
				Margin = new Thickness(16, 33, 16, 0),
				HasShadow = false,
				CornerRadius = 5f,
				IsClippedToBounds = true,
				BackgroundColor = ThemeColor(),
				BorderColor = ThemeColor(),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			addPcpFrame.SetBinding(VisualElement.IsVisibleProperty, "PcpChange.ShowAddPcp");

			var addPcpTap = new TapGestureRecognizer();
			addPcpTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnAddPcpClicked");
			addPcpFrame.GestureRecognizers.Add(addPcpTap);

			var addPcpLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			addPcpLayout.Children.Add(new Label
			{
				Text = "Add as Primary Care Physician",
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = NamedFontSize(NamedSize.Small)
			});
			addPcpFrame.Content = addPcpLayout;

			content.Children.Add(addPcpFrame);

			content.Children.Add(new BoxView
			{
				HeightRequest = 8,
				Color = ResourceColor("Gray2"),
				Margin = new Thickness(0, 56, 0, 0)
			});

			var locations = new LocationsView();
			locations.SetBinding(LocationsView.LocationsProperty, "Locations");
			content.Children.Add(locations);

			content.Children.Add(new BoxView
			{
				HeightRequest = 8,
				Color = ResourceColor("Gray2"),
				Margin = new Thickness(0, 24, 0, 0)
			});

			var moreInformation = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness(16, 15, 16, 0)
			};

			moreInformation.Children.Add(new Label
			{
				Text = "More Information",
				TextColor = Color.Black,
				FontSize = NamedFontSize(NamedSize.Large),
				FontAttributes = FontAttributes.Bold,
				Margin = new Thickness(0, 15, 0, 0)
			});

			moreInformation.Children.Add(new BoxView
			{
				HeightRequest = 1,
				Color = ResourceColor("Gray2"),
				Margin = new Thickness(0, 15, 0, 0)
			});

			moreInformation.Children.Add(CreateCaption("Gender"));
			moreInformation.Children.Add(CreateValue("Gender"));
			moreInformation.Children.Add(CreateCaption("Languages"));
			moreInformation.Children.Add(CreateValue("LanguageList"));
			moreInformation.Children.Add(CreateCaption("Provider Number"));
			moreInformation.Children.Add(CreateValue("ProviderNumber"));
			moreInformation.Children.Add(CreateCaption("NPI"));
			moreInformation.Children.Add(CreateValue("Npi"));
			moreInformation.Children.Add(CreateCaption("E-Prescribe"));
			moreInformation.Children.Add(CreateValue("EPrescribe"));

			var telehealthFrame = new Frame
			{
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				HasShadow = false,
				IsClippedToBounds = true,
				BackgroundColor = Color.White,
				BorderColor = Color.White,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Start
			};
			telehealthFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowTelehealthServices");

			var telehealthTap = new TapGestureRecognizer();
			telehealthTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnTelehealthServicesClicked");
			telehealthFrame.GestureRecognizers.Add(telehealthTap);

			var telehealthLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start
			};

			var telehealthCaption = CreateCaption("Telehealth Services");
			telehealthCaption.SetBinding(VisualElement.IsVisibleProperty, "ShowTelehealthServices");
			telehealthLayout.Children.Add(telehealthCaption);

			var telehealthValue = CreateValue("TelehealthServices");
			telehealthValue.SetBinding(VisualElement.IsVisibleProperty, "ShowTelehealthServices");
			telehealthLayout.Children.Add(telehealthValue);

			var telehealthTooltip = new Label
			{
				Text = "Telehealth services are provided at the clinical discretion of each provider and those decisions are left to the provider to determine how best to deliver the care.",
				TextColor = ResourceColor("Gray7"),
				FontSize = NamedFontSize(NamedSize.Medium)
			};
			telehealthTooltip.SetBinding(VisualElement.IsVisibleProperty, "ShowTelehealthServicesTooltip");
			telehealthLayout.Children.Add(telehealthTooltip);

			telehealthFrame.Content = telehealthLayout;
			moreInformation.Children.Add(telehealthFrame);

			content.Children.Add(moreInformation);

			content.Children.Add(new BoxView
			{
				HeightRequest = 8,
				Color = ResourceColor("Gray2"),
				Margin = new Thickness(0, 24, 0, 0)
			});

			var midlevels = new StackLayout
			{
				VerticalOptions = LayoutOptions.Start,
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness(16, 15, 16, 0)
			};
			midlevels.SetBinding(VisualElement.IsVisibleProperty, "ShowMidlevels");

			midlevels.Children.Add(new Label
			{
				Text = "Midlevel Providers",
				TextColor = Color.Black,
				FontSize = NamedFontSize(NamedSize.Large),
				FontAttributes = FontAttributes.Bold,
				Margin = new Thickness(0, 0, 0, 6)
			});

			MidlevelList = new ListView
			{
				HasUnevenRows = true,
				VerticalOptions = LayoutOptions.Start,
				SeparatorVisibility = SeparatorVisibility.None,
				RowHeight = 50,
				ItemTemplate = new DataTemplate(LoadMidlevelTemplate)
			};
			MidlevelList.SetBinding(ListView.SelectedItemProperty, "SelectedItem");
			MidlevelList.SetBinding(ListView.ItemsSourceProperty, "Midlevels");
			MidlevelList.SetBinding(VisualElement.HeightRequestProperty, "MidlevelHeightRequest");
			midlevels.Children.Add(MidlevelList);

			content.Children.Add(midlevels);

			var navBar = new NavBarLayout();
			navBar.ChildView = content;
			Content = navBar;
		}

		private static object LoadMidlevelTemplate()
		{
			var nameLabel = new Label
			{
				TextColor = Color.Black,
				FontSize = NamedFontSize(NamedSize.Medium),
				Margin = new Thickness(0, 13, 0, 13)
			};
			// The "." path binds the label to the whole item, so each Midlevels entry is shown
			// through its string form.
			nameLabel.SetBinding(Label.TextProperty, ".");

			var row = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0, 0, 0, 0),
				Spacing = 0
			};
			row.Children.Add(new BoxView
			{
				HeightRequest = 1,
				Color = ResourceColor("Gray2")
			});
			row.Children.Add(nameLabel);

			return new ViewCell { View = row };
		}

		private static BadgeView CreateBadge()
		{
			var badge = new BadgeView
			{
				Color = ResourceColor("Gray2"),
				TextColor = ResourceColor("Green"),
				CornerRadius = 10f
			};
			badge.SetValue(BadgeView.FontSizeProperty, NamedSize.Small);
			return badge;
		}

		private static Label CreateStatusLabel()
		{
			return new Label
			{
				TextColor = Color.Black,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
		}

		private static Label CreateCaption(string text)
		{
			return new Label
			{
				Text = text,
				TextColor = ResourceColor("Gray8"),
				FontSize = NamedFontSize(NamedSize.Medium),
				Margin = new Thickness(0, 20, 0, 0)
			};
		}

		private static Label CreateValue(string path)
		{
			var label = new Label
			{
				TextColor = ResourceColor("Gray7"),
				FontSize = NamedFontSize(NamedSize.Medium)
			};
			label.SetBinding(Label.TextProperty, path);
			return label;
		}

		private static double NamedFontSize(NamedSize size)
		{
			return Device.GetNamedSize(size, typeof(Label));
		}

		private static Color ResourceColor(string key)
		{
			// The cast throws if the key is missing or holds a non-Color value.
			return (Color)Application.Current.Resources[key];
		}

		private static Color ThemeColor()
		{
			var extension = new ThemeBorderColorResourceExtension { BorderColor = "theme-primaryColor.txt" };
			return extension.ProvideValue(null);
		}
	}
}
