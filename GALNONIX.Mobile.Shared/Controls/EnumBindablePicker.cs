using System;
using System.Linq;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A Picker of the values of the enum T; SelectedItem (two-way) is a T.
	public class EnumBindablePicker<T> : Picker where T : struct
	{
		public EnumBindablePicker()
		{
			// Items are every value of T, ordered by underlying value.
			ItemsSource = Enum.GetValues(typeof(T)).Cast<T>().ToList();
		}
	}
}
