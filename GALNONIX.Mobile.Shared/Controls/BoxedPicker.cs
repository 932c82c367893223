using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A Picker in a rounded box. SelectedIndexChanged is a command: it runs with the picked item before SelectedItem
	// (two-way) takes it, so a handler can still compare the new item with the one its view model holds.
	public class BoxedPicker : ContentView
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(BoxedPicker), null,
			propertyChanged: (b, o, n) => ((BoxedPicker)b).picker.Title = (string)n);
		/// <summary>
		/// New items can drop the selection. The picker then reports a null item, which OnPicked
		/// ignores.
		/// </summary>
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(BoxedPicker), null,
			propertyChanged: (b, o, n) => ((BoxedPicker)b).picker.ItemsSource = (IList)n);
		/// <summary>
		/// Setting SelectedItem from the bound source moves the picker, whose event reaches
		/// OnPicked, so the command also runs for those changes.
		/// </summary>
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(BoxedPicker), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((BoxedPicker)b).picker.SelectedItem = n);
		public static readonly BindableProperty SelectedIndexChangedProperty = BindableProperty.Create(nameof(SelectedIndexChanged), typeof(ICommand), typeof(BoxedPicker), null);

		readonly Picker picker = new Picker();

		public BoxedPicker()
		{
			picker.SelectedIndexChanged += (s, e) => OnPicked(picker.SelectedItem);
			Content = new Frame { Content = picker, Padding = new Thickness(10, 0), HasShadow = false, CornerRadius = 5, BorderColor = Color.FromHex("#BDBDBD") };
		}

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public IList ItemsSource
		{
			get { return (IList)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		/// <summary>
		/// This is a plain pass-through to the inner picker rather than a bindable property, so it
		/// can't be the target of a binding.
		/// </summary>
		public BindingBase ItemDisplayBinding
		{
			get { return picker.ItemDisplayBinding; }
			set { picker.ItemDisplayBinding = value; }
		}

		public ICommand SelectedIndexChanged
		{
			get { return (ICommand)GetValue(SelectedIndexChangedProperty); }
			set { SetValue(SelectedIndexChangedProperty, value); }
		}

		// Losing the selection (new items without the old one) is not a pick: the view models can't take null.
		void OnPicked(object item)
		{
			if (item == null)
				return;

			var command = SelectedIndexChanged;
			if (command != null && command.CanExecute(item))
				command.Execute(item);
			SelectedItem = item;
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			// IsEnabled is mirrored onto the inner picker.
			if (propertyName == nameof(IsEnabled))
				picker.IsEnabled = IsEnabled;
		}
	}
}
