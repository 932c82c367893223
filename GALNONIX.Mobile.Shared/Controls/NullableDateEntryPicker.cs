/*
 * Pairs a DatePicker with a hint label so a date can be shown as unset. Setting NullableDate moves
 * the picker to that date and hides the hint. Picking a date writes the picker's Date back to
 * NullableDate.
 */
using System;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A date that may be unset: NullableDate (two-way) is null until a date is picked, and a hint says so meanwhile.
	public class NullableDateEntryPicker : ContentView
	{
		public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(NullableDateEntryPicker), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((NullableDateEntryPicker)b).Show((DateTime?)n));

		readonly DatePicker picker = new DatePicker { Format = "M/d/yyyy" };
		readonly Label hint = new Label { Text = "Select a date", TextColor = Color.FromHex("#9E9E9E") };

		public NullableDateEntryPicker()
		{
			picker.PropertyChanged += (s, e) =>
			{
				// Writing NullableDate here calls Show, which sets picker.Date to the same value,
				// so no further change follows.
				if (e.PropertyName == nameof(DatePicker.Date))
					NullableDate = picker.Date;
			};
			// Also writes the date on unfocus, so closing the picker without changing the date
			// still sets NullableDate to the date it shows.
			picker.Unfocused += (s, e) => NullableDate = picker.Date;
			Content = new StackLayout { Spacing = 0, Children = { picker, hint } };
		}

		public DateTime? NullableDate
		{
			get { return (DateTime?)GetValue(NullableDateProperty); }
			set { SetValue(NullableDateProperty, value); }
		}

		void Show(DateTime? date)
		{
			// A null date leaves the picker at its last date and only shows the hint.
			if (date.HasValue)
				picker.Date = date.Value;
			hint.IsVisible = !date.HasValue;
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == nameof(IsEnabled))
				picker.IsEnabled = IsEnabled;
		}
	}
}
