/*
 * Shows a tappable heading row, a title and an arrow glyph, above a body that holds ChildView.
 * Tapping the heading flips Collapsed. The shared static Update then turns the arrow to 0 degrees
 * when collapsed or 90 when open, and hides or shows the body. The same Update applies the text
 * and font settings. ChildView has its own callback that only swaps the body content, so it never
 * changes visibility.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A heading that shows or hides ChildView when tapped; Collapsed says whether it is hidden.
	[ContentProperty(nameof(ChildView))]
	public class CollapseView : ContentView
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CollapseView), null, propertyChanged: Update);
		public static readonly BindableProperty CollapsedProperty = BindableProperty.Create(nameof(Collapsed), typeof(bool), typeof(CollapseView), false, propertyChanged: Update);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(NamedSize), typeof(CollapseView), NamedSize.Medium, propertyChanged: Update);
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(CollapseView), FontAttributes.None, propertyChanged: Update);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CollapseView), Color.Default, propertyChanged: Update);
		public static readonly BindableProperty ChildViewProperty = BindableProperty.Create(nameof(ChildView), typeof(View), typeof(CollapseView), null,
			propertyChanged: (b, o, n) => ((CollapseView)b).body.Content = (View)n);

		readonly Label title = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
		readonly HaIconFontLabel arrow = new HaIconFontLabel { Text = "\ue910", VerticalOptions = LayoutOptions.Center };
		/// <summary>
		/// An intermediate ContentView lets Update hide the body without clearing or replacing
		/// ChildView.
		/// </summary>
		readonly ContentView body = new ContentView();

		public CollapseView()
		{
			var heading = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(16, 12), Children = { title, arrow } };
			// The recognizer is on the heading only, so taps inside the body do not toggle it.
			heading.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Collapsed = !Collapsed) });
			Content = new StackLayout { Spacing = 0, Children = { heading, body } };
			// Applies the defaults once, so a new view starts expanded with the arrow at 90
			// degrees and the body visible.
			Update(this, null, null);
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public bool Collapsed
		{
			get { return (bool)GetValue(CollapsedProperty); }
			set { SetValue(CollapsedProperty, value); }
		}

		public NamedSize FontSize
		{
			get { return (NamedSize)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		public FontAttributes FontAttributes
		{
			get { return (FontAttributes)GetValue(FontAttributesProperty); }
			set { SetValue(FontAttributesProperty, value); }
		}

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public View ChildView
		{
			get { return (View)GetValue(ChildViewProperty); }
			set { SetValue(ChildViewProperty, value); }
		}

		static void Update(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (CollapseView)bindable;
			view.title.Text = view.Text;
			view.title.FontSize = view.FontSize.ToFontSize();
			view.title.FontAttributes = view.FontAttributes;
			view.title.TextColor = view.TextColor;
			// The arrow takes TextColor like the title, but not the font size or attributes, which
			// stay as the label defaults.
			view.arrow.TextColor = view.TextColor;
			view.arrow.Rotation = view.Collapsed ? 0 : 90;
			view.body.IsVisible = !view.Collapsed;
		}
	}
}
