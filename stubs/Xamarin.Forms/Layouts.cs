// Stand-in for Xamarin.Forms (layouts: ContentView, Frame, ScrollView, StackLayout, Grid, AbsoluteLayout), written for this project.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>A list whose items become (logical) children of its owner, so they get its BindingContext.</summary>
    internal sealed class ElementCollection<T> : Collection<T>
    {
        readonly Element owner;
        public ElementCollection(Element owner) { this.owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (item is Element e) owner.AddLogicalChild(e, LogicalIndexAfter(index));
        }

        protected override void SetItem(int index, T item)
        {
            if (this[index] is Element old) owner.RemoveLogicalChild(old);
            base.SetItem(index, item);
            if (item is Element e) owner.AddLogicalChild(e, LogicalIndexAfter(index));
        }

        /// <summary>Where an item inserted at <paramref name="index"/> goes among the owner's logical children:
        /// before the next item of this list, so both orders agree.</summary>
        int LogicalIndexAfter(int index)
        {
            for (int i = index + 1; i < Count; i++)
            {
                if (!(this[i] is Element next)) continue;
                int at = owner.LogicalIndexOf(next);
                if (at >= 0) return at;
            }
            return -1;
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            if (item is Element e) owner.RemoveLogicalChild(e);
        }

        protected override void ClearItems()
        {
            var items = new List<T>(this);
            base.ClearItems();
            foreach (var item in items) if (item is Element e) owner.RemoveLogicalChild(e);
        }
    }

    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
    }

    /// <summary>A layout with a list of child views, shown in order.</summary>
    [ContentProperty(nameof(Children))]
    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout() { Children = new ElementCollection<T>(this); }
        public IList<T> Children { get; }
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: ChildSlotChanged);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty OutlineColorProperty = BorderColorProperty;
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);

        public Frame() { Padding = new Thickness(20); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color OutlineColor { get => (Color)GetValue(OutlineColorProperty); set => SetValue(OutlineColorProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    [ContentProperty(nameof(Content))]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
            propertyChanged: ChildSlotChanged);
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

        /// <summary>A text screen has nothing to move: completes at once.</summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => Task.CompletedTask;
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    /// <summary>
    /// Here a row definition is an Element, so it becomes a logical child of its Grid and inherits
    /// the Grid's BindingContext. In Xamarin.Forms, RowDefinition and ColumnDefinition derive from
    /// BindableObject.
    /// </summary>
    public sealed class RowDefinition : Element
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
    }

    public sealed class ColumnDefinition : Element
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    /// <summary>Children are placed by the attached Row/Column/ColumnSpan; Children keeps document order.</summary>
    public class Grid : Layout<View>
    {
        /// <summary>
        /// This stub has no RowSpan attached property and no static helpers such as Grid.SetRow or
        /// Grid.GetColumn. Xamarin.Forms has both, so code that uses them does not compile against
        /// this stub.
        /// </summary>
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);

        /// <summary>
        /// Children stays a plain IList here. It lacks the Add(view, left, top) overloads of
        /// Xamarin.Forms' grid child list.
        /// </summary>
        public Grid()
        {
            RowDefinitions = new ElementCollection<RowDefinition>(this);
            ColumnDefinitions = new ElementCollection<ColumnDefinition>(this);
        }

        public IList<RowDefinition> RowDefinitions { get; }
        public IList<ColumnDefinition> ColumnDefinitions { get; }
        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
    }

    public class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, -1, -1));
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);

        /// <summary>
        /// Only setters exist here. Xamarin.Forms also has GetLayoutBounds and GetLayoutFlags.
        /// </summary>
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
    }
}
