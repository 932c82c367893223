using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	public static class KeyboardExtensions
	{
		// Focuses an input view (an Editor, say), which brings up the keyboard. BoxedEntry has its own.
		public static Task<bool> TryShowKeyboardAsync(this VisualElement element)
		{
			// Focus runs at once; the task is already complete and holds whether focus was taken.
			return Task.FromResult(element.Focus());
		}
	}
}
