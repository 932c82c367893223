using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// What the controls share: taps that run a command, named font sizes and the app's Themer.
	internal static class ControlHelpers
	{
		// A recognizer whose tap runs the command the owner holds at that moment, while the owner is enabled.
		public static TapGestureRecognizer TapRunning(VisualElement owner, Func<ICommand> command)
		{
			// The command is fetched at each tap, so a Command bound after the recognizer was made
			// still runs.
			return new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					var current = command();
					// A null command, a disabled owner or a false CanExecute makes the tap do
					// nothing.
					if (owner.IsEnabled && current != null && current.CanExecute(null))
						current.Execute(null);
				})
			};
		}

		public static double ToFontSize(this NamedSize size)
		{
			// The size a Label gets for this NamedSize on the current platform.
			return Device.GetNamedSize(size, typeof(Label));
		}

		// The registered Themer holds the current theme; before registration a default one reads the default assets.
		public static Themer GetThemer()
		{
			return DependencyService.Get<Themer>() ?? new Themer();
		}
	}
}
