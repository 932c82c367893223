using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A ListView that asks for more rows: LoadMoreCommand runs when the row of its last item comes into view.
	public class InfiniteListView : ListView
	{
		public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(InfiniteListView), null);

		public ICommand LoadMoreCommand
		{
			get { return (ICommand)GetValue(LoadMoreCommandProperty); }
			set { SetValue(LoadMoreCommandProperty, value); }
		}

		// Host hook: the row of item came into view. (Xamarin.Forms raises ListView.ItemAppearing for this; the
		// stand-in ListView has no such event yet, so the host calls this instead.)
		public void SendItemAppearing(object item)
		{
			var items = ItemsSource as IList;
			if (items == null || items.Count == 0 || !Equals(items[items.Count - 1], item))
				return;

			var command = LoadMoreCommand;
			if (command != null && command.CanExecute(null))
				command.Execute(null);
		}
	}
}
