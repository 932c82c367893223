/*
 * Two star columns split the width as fraction to one minus fraction, each filled by a BoxView.
 * Every PercentFull change reruns Fill, which resets both widths.
 */
using System;
using System.Globalization;
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
	/// <summary>
	/// A progress bar: filled in the theme's colour from the left up to PercentFull, the fraction written
	/// as text (".1", "0.25"); the rest is gray.
	/// </summary>
	public class Bar : Grid
	{
		public static readonly BindableProperty PercentFullProperty = BindableProperty.Create(nameof(PercentFull), typeof(string), typeof(Bar), "0",
			propertyChanged: (bindable, oldValue, newValue) => ((Bar)bindable).Fill());

		private readonly ColumnDefinition fullColumn = new ColumnDefinition();
		private readonly ColumnDefinition emptyColumn = new ColumnDefinition();

		public Bar()
		{
			HeightRequest = 10;
			ColumnSpacing = 0;
			RowSpacing = 0;
			ColumnDefinitions.Add(fullColumn);
			ColumnDefinitions.Add(emptyColumn);

			// The theme colour and the "Gray2" resource are read only once, here.
			var full = new BoxView { Color = DependencyService.Get<Themer>().PrimaryColor };
			var empty = new BoxView { Color = (Color)Application.Current.Resources["Gray2"] };
			empty.SetValue(ColumnProperty, 1);
			Children.Add(full);
			Children.Add(empty);

			// Applies the default "0" so the bar starts empty before any binding.
			Fill();
		}

		public string PercentFull
		{
			get { return (string)GetValue(PercentFullProperty); }
			set { SetValue(PercentFullProperty, value); }
		}

		/// <summary>The filled part, between 0 and 1.</summary>
		private double Fraction
		{
			get
			{
				// Unparsable text leaves 0. Results are clamped, so "50" or "1.5" fills the bar
				// and "-2" empties it.
				double.TryParse(PercentFull, NumberStyles.Float, CultureInfo.InvariantCulture, out var fraction);
				return Math.Max(0, Math.Min(1, fraction));
			}
		}

		private void Fill()
		{
			// ".25" gives stars of 0.25 and 0.75, so a quarter of the width is filled.
			fullColumn.Width = new GridLength(Fraction, GridUnitType.Star);
			emptyColumn.Width = new GridLength(1 - Fraction, GridUnitType.Star);
		}
	}
}
