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

		public InfiniteListView()
		{
			ItemAppearing += (s, e) =>
			{
				var items = ItemsSource as IList;
				// Only an IList source can be checked. The command runs every time the last row
				// reappears, so CanExecute must refuse while a load is running.
				if (items == null || items.Count == 0 || !Equals(items[items.Count - 1], e.Item))
					return;

				var command = LoadMoreCommand;
				if (command != null && command.CanExecute(null))
					command.Execute(null);
			};
		}
	}
}
