// Stand-in for Xamarin.Forms (ListView, cells, DataTemplate), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>Makes the content of a list row (or anything templated): CreateContent() builds a fresh copy.</summary>
    public class DataTemplate
    {
        readonly Func<object> loadTemplate;

        public DataTemplate(Func<object> loadTemplate)
        {
            this.loadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate));
        }

        public object CreateContent() => loadTemplate();
    }

    public abstract class Cell : Element
    {
        protected Cell() { ContextActions = new ElementCollection<MenuItem>(this); }

        /// <summary>The menu a long press shows (MenuItem.Activate to choose one).</summary>
        public IList<MenuItem> ContextActions { get; }

        /// <summary>Rows have no size on a text screen: nothing to do.</summary>
        public void ForceUpdateSize() { }
    }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View view;

        public View View
        {
            get => view;
            set
            {
                if (view == value) return;
                ReplaceLogicalChild(view, value);
                view = value;
                OnPropertyChanged(nameof(View));
            }
        }
    }

    /// <summary>The row a ListView makes for an item when it has no ItemTemplate: the item's text.</summary>
    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell), null);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
    }

    public class ItemVisibilityEventArgs : EventArgs
    {
        public ItemVisibilityEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    /// <summary>
    /// Rows made from ItemsSource through ItemTemplate: one Cell per item, with the item as its BindingContext,
    /// kept in step with INotifyCollectionChanged. TemplatedItems lists the cells in order (a cell is kept for as
    /// long as its item stays). A host taps a row with NotifyRowTapped(index), which selects the item.
    /// </summary>
    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).ItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).Rebuild(true));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).SelectedItemWasChanged(n));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView), null);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView), null,
            propertyChanged: ChildSlotChanged);
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView), null,
            propertyChanged: ChildSlotChanged);

        readonly List<Cell> cells = new List<Cell>();
        readonly List<object> cellItems = new List<object>();

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }

        /// <summary>The rows, one cell per item of ItemsSource, in order. A source that does not tell of its changes is
        /// read again here, as the platform reads it when it draws the list.</summary>
        public IReadOnlyList<Cell> TemplatedItems
        {
            get
            {
                if (ItemsSource != null && !(ItemsSource is INotifyCollectionChanged) && !ItemsSource.Cast<object>().SequenceEqual(cellItems))
                    Rebuild(false);
                return cells;
            }
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;

        /// <summary>Host hook: the row of <paramref name="item"/> came into view.</summary>
        public void SendItemAppearing(object item) => ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(item));

        /// <summary>Host hook: the user tapped row <paramref name="index"/>.</summary>
        public void NotifyRowTapped(int index)
        {
            if (index < 0 || index >= cellItems.Count) throw new ArgumentOutOfRangeException(nameof(index));
            if (SelectionMode == ListViewSelectionMode.None) return;
            var item = cellItems[index];
            if (Equals(SelectedItem, item)) ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
            else SelectedItem = item;
        }

        /// <summary>Host hook: the user tapped the row of <paramref name="item"/>.</summary>
        public void SendItemTapped(object item)
        {
            int index = cellItems.IndexOf(item);
            if (index < 0) throw new ArgumentException("The item has no row in this list.", nameof(item));
            NotifyRowTapped(index);
        }

        void SelectedItemWasChanged(object item)
            => ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, item == null ? -1 : cellItems.IndexOf(item)));

        void ItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldNcc) oldNcc.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newNcc) newNcc.CollectionChanged += OnCollectionChanged;
            Rebuild(false);
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild(false);

        /// <summary>Brings the cells in line with the items, keeping the cell of every item that stays.</summary>
        void Rebuild(bool templateChanged)
        {
            var oldCells = new Dictionary<object, Queue<Cell>>();
            Queue<Cell> nullCells = new Queue<Cell>();
            for (int i = 0; i < cells.Count; i++)
            {
                if (templateChanged) { RemoveLogicalChild(cells[i]); continue; }
                var key = cellItems[i];
                if (key == null) { nullCells.Enqueue(cells[i]); continue; }
                if (!oldCells.TryGetValue(key, out var q)) oldCells[key] = q = new Queue<Cell>();
                q.Enqueue(cells[i]);
            }
            cells.Clear();
            cellItems.Clear();
            var source = ItemsSource;
            if (source != null)
            {
                var items = new List<object>();
                foreach (var item in source) items.Add(item);
                foreach (var item in items)
                {
                    Cell cell = null;
                    if (item == null) { if (nullCells.Count > 0) cell = nullCells.Dequeue(); }
                    else if (oldCells.TryGetValue(item, out var q) && q.Count > 0) cell = q.Dequeue();
                    if (cell == null) cell = CreateCell(item);
                    cells.Add(cell);
                    cellItems.Add(item);
                }
            }
            foreach (var q in oldCells.Values) foreach (var c in q) RemoveLogicalChild(c);
            foreach (var c in nullCells) RemoveLogicalChild(c);
            OnPropertyChanged(nameof(TemplatedItems));
        }

        Cell CreateCell(object item)
        {
            Cell cell;
            if (ItemTemplate == null)
            {
                var textCell = new TextCell();
                // The default row binds Text to the item itself, so the text follows the cell's
                // BindingContext, whereas Xamarin.Forms sets Text once to the item's ToString().
                textCell.SetBinding(TextCell.TextProperty, ".");
                cell = textCell;
            }
            else
            {
                var content = ItemTemplate.CreateContent();
                cell = content as Cell ?? new ViewCell { View = content as View };
            }
            cell.BindingContext = item;
            AddLogicalChild(cell);
            return cell;
        }
    }
}
