// Stand-in for Xamarin.Forms (Element, VisualElement, View: the element tree), written for this project.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>A node of the element tree. Children get their parent's BindingContext unless they have their own.</summary>
    public abstract class Element : BindableObject
    {
        Element parent;
        readonly List<Element> logicalChildren = new List<Element>();

        public Element Parent
        {
            get => parent;
            // The setter is internal, so only AddLogicalChild and RemoveLogicalChild change the
            // parent. In Xamarin.Forms, Parent has a public setter.
            internal set
            {
                if (parent == value) return;
                parent = value;
                SetInheritedBindingContext(this, value?.BindingContext);
                OnPropertyChanged(nameof(Parent));
            }
        }

        public string StyleId { get; set; }

        /// <summary>The elements this one owns (views, cells, gesture recognizers, ...), in the order they were added.
        /// They inherit its BindingContext. To show a screen, walk the typed properties (Content, Children, ...).</summary>
        public IReadOnlyList<Element> LogicalChildren => logicalChildren;

        internal void AddLogicalChild(Element child, int index = -1)
        {
            if (child == null) return;
            child.Parent?.RemoveLogicalChild(child);
            if (index < 0 || index > logicalChildren.Count) logicalChildren.Add(child); else logicalChildren.Insert(index, child);
            child.Parent = this;
        }

        internal int LogicalIndexOf(Element child) => logicalChildren.IndexOf(child);

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null) return;
            if (logicalChildren.Remove(child) && child.Parent == this) child.Parent = null;
        }

        /// <summary>Replaces the child held in a single-child slot (Content, View, Header, ...).</summary>
        internal void ReplaceLogicalChild(object oldValue, object newValue)
        {
            int index = oldValue is Element o ? logicalChildren.IndexOf(o) : -1;
            if (oldValue is Element old) RemoveLogicalChild(old);
            if (newValue is Element e) AddLogicalChild(e, index);
        }

        /// <summary>propertyChanged callback of single-child bindable properties.</summary>
        internal static void ChildSlotChanged(BindableObject bindable, object oldValue, object newValue)
            => ((Element)bindable).ReplaceLogicalChild(oldValue, newValue);

        protected override void OnBindingContextChanged()
        {
            var context = BindingContext;
            foreach (var child in logicalChildren.ToArray()) SetInheritedBindingContext(child, context);
            base.OnBindingContextChanged();
        }
    }

    /// <summary>An element that is drawn: visibility, size requests, colours, size and its INavigation.</summary>
    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }

        public IList<string> StyleClass { get; set; } = new List<string>();

        /// <summary>Size given by the last Layout call; -1 until the element is laid out.</summary>
        public double Width { get; private set; } = -1;
        public double Height { get; private set; } = -1;

        public event EventHandler SizeChanged;
        public event EventHandler<FocusEventArgs> Unfocused;

        public bool IsFocused { get; private set; }

        /// <summary>Gives the element its bounds (called by the host); raises SizeChanged when the size changes.</summary>
        public void Layout(Rectangle bounds)
        {
            // Only the size is kept. bounds.X and bounds.Y are dropped, and there are no X, Y or
            // Bounds properties, whereas Xamarin.Forms' Layout sets all of them.
            if (bounds.Width == Width && bounds.Height == Height) return;
            Width = bounds.Width;
            Height = bounds.Height;
            OnPropertyChanged(nameof(Width));
            OnPropertyChanged(nameof(Height));
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Host hook: the user moved into the element (call before typing, then Unfocus after).</summary>
        public bool Focus()
        {
            // Focus always succeeds here, raises no Focused event, and changes IsFocused without a
            // property-changed notice. In Xamarin.Forms, Focus asks the platform, returns whether
            // focus was given, and raises Focused when it was.
            IsFocused = true;
            return true;
        }

        /// <summary>Host hook: the user left the element; raises Unfocused if it had the focus.</summary>
        public void Unfocus()
        {
            if (!IsFocused) return;
            IsFocused = false;
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        INavigation navigation;
        public INavigation Navigation => navigation ?? (navigation = new NavigationProxy(this));
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        public View() { GestureRecognizers = new ElementCollection<IGestureRecognizer>(this); }

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }

        public IList<IGestureRecognizer> GestureRecognizers { get; }
    }

    public static class ViewExtensions
    {
        /// <summary>No animation here: the scale is set at once.</summary>
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250)
        {
            // Unlike Xamarin.Forms' ScaleTo, this stub has no Easing parameter, so a call that
            // passes one does not compile against it.
            view.Scale = scale;
            return Task.FromResult(true);
        }
    }
}
