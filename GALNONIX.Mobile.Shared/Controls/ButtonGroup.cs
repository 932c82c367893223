/*
 * Lays out one Button per comma-separated option in a grid of equal-width columns and highlights
 * the one matching Selected. Changing OptionsCsv or Columns rebuilds the whole grid through Build.
 * Changing Selected only restyles the existing buttons through MarkSelected. Build ends by calling
 * MarkSelected so new buttons start with the right class.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// One button per option of OptionsCsv, Columns to a row; tapping one makes it Selected (two-way).
	// The selected button has the style class "primary", the others "secondary".
	public class ButtonGroup : ContentView
	{
		public static readonly BindableProperty OptionsCsvProperty = BindableProperty.Create(nameof(OptionsCsv), typeof(string), typeof(ButtonGroup), null,
			propertyChanged: (b, o, n) => ((ButtonGroup)b).Build());
		public static readonly BindableProperty ColumnsProperty = BindableProperty.Create(nameof(Columns), typeof(int), typeof(ButtonGroup), 1,
			propertyChanged: (b, o, n) => ((ButtonGroup)b).Build());
		public static readonly BindableProperty SelectedProperty = BindableProperty.Create(nameof(Selected), typeof(string), typeof(ButtonGroup), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((ButtonGroup)b).MarkSelected());

		readonly Grid grid = new Grid { ColumnSpacing = 8, RowSpacing = 8 };

		public ButtonGroup()
		{
			Content = grid;
		}

		public string OptionsCsv
		{
			get { return (string)GetValue(OptionsCsvProperty); }
			set { SetValue(OptionsCsvProperty, value); }
		}

		public int Columns
		{
			get { return (int)GetValue(ColumnsProperty); }
			set { SetValue(ColumnsProperty, value); }
		}

		public string Selected
		{
			get { return (string)GetValue(SelectedProperty); }
			set { SetValue(SelectedProperty, value); }
		}

		void Build()
		{
			// Options are trimmed and empty ones dropped: " a, ,b,," gives [a, b], and null gives
			// no buttons.
			var options = (OptionsCsv ?? "").Split(',').Select(o => o.Trim()).Where(o => o.Length > 0).ToList();
			// Columns below 1 count as 1, which also keeps the division and remainder below from
			// dividing by zero.
			var columns = Columns < 1 ? 1 : Columns;

			grid.Children.Clear();
			grid.ColumnDefinitions.Clear();
			for (int i = 0; i < columns; i++)
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			for (int i = 0; i < options.Count; i++)
			{
				var option = options[i];
				// Each lambda captures its own loop-local option, so every button sets Selected to
				// its own text.
				var button = new Button { Text = option, Command = new Command(() => Selected = option) };
				// Options fill each row left to right. With 3 columns, index 4 lands at row 4 / 3
				// = 1 and column 4 % 3 = 1.
				button.SetValue(Grid.RowProperty, i / columns);
				button.SetValue(Grid.ColumnProperty, i % columns);
				grid.Children.Add(button);
			}
			MarkSelected();
		}

		void MarkSelected()
		{
			// Matching is by button text, so duplicate options are highlighted together, and a
			// Selected value not among the options leaves every button "secondary".
			foreach (var button in grid.Children.OfType<Button>())
				button.StyleClass = new List<string> { button.Text == Selected ? "primary" : "secondary" };
		}
	}
}
