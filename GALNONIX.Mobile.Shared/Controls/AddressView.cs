/*
 * Shows a postal address as a column of labels, rebuilt from scratch whenever any of its seven
 * bindable properties changes. All seven share the one static Update callback. It builds the city
 * line from City, State and Zip, maps HorizontalAlignment to a text alignment, clears the stack,
 * and adds one Label per non-blank line. The constructor does not call Update, so nothing is drawn
 * until some property changes from its default.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A postal address on up to four lines (street, second street line, "City, State Zip", county), aligned by HorizontalAlignment.
	public class AddressView : ContentView
	{
		public static readonly BindableProperty StreetOneProperty = BindableProperty.Create(nameof(StreetOne), typeof(string), typeof(AddressView), null, propertyChanged: Update);
		public static readonly BindableProperty StreetTwoProperty = BindableProperty.Create(nameof(StreetTwo), typeof(string), typeof(AddressView), null, propertyChanged: Update);
		public static readonly BindableProperty CityProperty = BindableProperty.Create(nameof(City), typeof(string), typeof(AddressView), null, propertyChanged: Update);
		public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(string), typeof(AddressView), null, propertyChanged: Update);
		public static readonly BindableProperty ZipProperty = BindableProperty.Create(nameof(Zip), typeof(string), typeof(AddressView), null, propertyChanged: Update);
		public static readonly BindableProperty CountyProperty = BindableProperty.Create(nameof(County), typeof(string), typeof(AddressView), null, propertyChanged: Update);
		public static readonly BindableProperty HorizontalAlignmentProperty = BindableProperty.Create(nameof(HorizontalAlignment), typeof(LayoutAlignment), typeof(AddressView), LayoutAlignment.Start, propertyChanged: Update);

		/// <summary>
		/// Holds only the generated labels. Update clears it on every change, so a child added from
		/// outside would be dropped at the next change.
		/// </summary>
		readonly StackLayout lines = new StackLayout { Spacing = 0 };

		public AddressView()
		{
			Content = lines;
		}

		public string StreetOne
		{
			get { return (string)GetValue(StreetOneProperty); }
			set { SetValue(StreetOneProperty, value); }
		}

		public string StreetTwo
		{
			get { return (string)GetValue(StreetTwoProperty); }
			set { SetValue(StreetTwoProperty, value); }
		}

		public string City
		{
			get { return (string)GetValue(CityProperty); }
			set { SetValue(CityProperty, value); }
		}

		public string State
		{
			get { return (string)GetValue(StateProperty); }
			set { SetValue(StateProperty, value); }
		}

		public string Zip
		{
			get { return (string)GetValue(ZipProperty); }
			set { SetValue(ZipProperty, value); }
		}

		public string County
		{
			get { return (string)GetValue(CountyProperty); }
			set { SetValue(CountyProperty, value); }
		}

		public LayoutAlignment HorizontalAlignment
		{
			get { return (LayoutAlignment)GetValue(HorizontalAlignmentProperty); }
			set { SetValue(HorizontalAlignmentProperty, value); }
		}

		static void Update(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (AddressView)bindable;
			// Trim strips spaces and commas at both ends, so missing parts leave no stray
			// separators. City "Austin", State null and Zip "78701" give "Austin 78701". City
			// null, State "TX" and Zip null give ", TX ", which trims to "TX".
			var cityLine = (view.City + (string.IsNullOrEmpty(view.State) ? "" : ", " + view.State) + " " + view.Zip).Trim(' ', ',');
			// Any alignment other than Center or End, such as Fill or Start, gives start-aligned
			// text.
			var alignment = view.HorizontalAlignment == LayoutAlignment.Center ? TextAlignment.Center
				: view.HorizontalAlignment == LayoutAlignment.End ? TextAlignment.End : TextAlignment.Start;

			view.lines.Children.Clear();
			// The stack is placed with the same alignment and without expanding, so the block of
			// lines sits at that side of the view as well as its text.
			view.lines.HorizontalOptions = new LayoutOptions(view.HorizontalAlignment, false);
			foreach (var line in new[] { view.StreetOne, view.StreetTwo, cityLine, view.County })
			{
				// Blank lines are skipped, so an address with no second street line and no county
				// shows just two labels.
				if (!string.IsNullOrWhiteSpace(line))
					view.lines.Children.Add(new Label { Text = line, HorizontalTextAlignment = alignment });
			}
		}
	}
}
