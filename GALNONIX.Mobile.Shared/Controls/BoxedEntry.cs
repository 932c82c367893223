/*
 * Wraps an Entry in a bordered Frame and mirrors some of its properties as bindable ones, each
 * forwarded by its own change callback. Text flows both ways: setting Text writes into the entry,
 * and each edit in the entry writes back to Text before TextChangedCommand runs. Completed and
 * IsEnabled are passed through by hand.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// An Entry in a rounded box. Text is two-way; TextChangedCommand gets the TextChangedEventArgs of every change.
	public class BoxedEntry : ContentView
	{
		/// <summary>
		/// TwoWay by default, so edits made in the entry reach the bound view model without the
		/// page having to ask for it.
		/// </summary>
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(BoxedEntry), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((BoxedEntry)b).entry.Text = (string)n);
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(BoxedEntry), null,
			propertyChanged: (b, o, n) => ((BoxedEntry)b).entry.Placeholder = (string)n);
		public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(BoxedEntry), false,
			propertyChanged: (b, o, n) => ((BoxedEntry)b).entry.IsPassword = (bool)n);
		public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(BoxedEntry), Keyboard.Default,
			propertyChanged: (b, o, n) => ((BoxedEntry)b).entry.Keyboard = (Keyboard)n);
		public static readonly BindableProperty TextChangedCommandProperty = BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(BoxedEntry), null);

		readonly Entry entry = new Entry();

		public BoxedEntry()
		{
			entry.TextChanged += (s, e) =>
			{
				// Setting Text calls back into entry.Text with the same value. An unchanged
				// bindable value raises no change, so this does not loop.
				Text = e.NewTextValue;
				// Runs after Text is updated, so the bound property already holds the new text.
				// The command gets the full event args, so it can compare OldTextValue with
				// NewTextValue.
				var command = TextChangedCommand;
				if (command != null && command.CanExecute(e))
					command.Execute(e);
			};
			// Raised again with this control as sender, so handlers see the BoxedEntry rather than
			// the inner Entry.
			entry.Completed += (s, e) => Completed?.Invoke(this, e);
			Content = new Frame { Content = entry, Padding = new Thickness(10, 0), HasShadow = false, CornerRadius = 5, BorderColor = Color.FromHex("#BDBDBD") };
		}

		public event EventHandler Completed;

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public string Placeholder
		{
			get { return (string)GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}

		public bool IsPassword
		{
			get { return (bool)GetValue(IsPasswordProperty); }
			set { SetValue(IsPasswordProperty, value); }
		}

		public Keyboard Keyboard
		{
			get { return (Keyboard)GetValue(KeyboardProperty); }
			set { SetValue(KeyboardProperty, value); }
		}

		public ICommand TextChangedCommand
		{
			get { return (ICommand)GetValue(TextChangedCommandProperty); }
			set { SetValue(TextChangedCommandProperty, value); }
		}

		// Puts the cursor in the entry, which brings up the keyboard.
		public Task<bool> TryShowKeyboardAsync()
		{
			// Focus reports whether focus was taken, and the result is wrapped in an
			// already-completed task.
			return Task.FromResult(entry.Focus());
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			// Copies IsEnabled to the inner entry, so disabling the box also stops typing.
			if (propertyName == nameof(IsEnabled))
				entry.IsEnabled = IsEnabled;
		}
	}
}
