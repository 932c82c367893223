/*
 * Makes any content tappable: a tap runs the Command bound at that moment, but only while the view
 * is enabled and the command's CanExecute(null) allows it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// Any content that runs Command when tapped (while enabled).
	public class ContentButton : ContentView
	{
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ContentButton), null);

		public ContentButton()
		{
			GestureRecognizers.Add(ControlHelpers.TapRunning(this, () => Command));
		}

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}
	}
}
