using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Views
{
    /// <summary>
    /// The layout of the pages that only tell the user something (app update required, no members, password
    /// expired, ...): ChildView in a white box in the middle of a gray, scrollable page, without nav bars.
    /// </summary>
    [ContentProperty(nameof(ChildView))]
    public class MessageBoxLayout : ContentView
    {
        /// <summary>
        /// Whatever is set, XAML content included, goes straight into the white box; null empties
        /// it.
        /// </summary>
        public static readonly BindableProperty ChildViewProperty = BindableProperty.Create(nameof(ChildView), typeof(View), typeof(MessageBoxLayout), null,
            propertyChanged: (bindable, oldValue, newValue) => ((MessageBoxLayout)bindable).box.Content = (View)newValue);

        private readonly Frame box = new Frame
        {
            Padding = new Thickness(20),
            HasShadow = false,
            CornerRadius = 6,
            BackgroundColor = Color.White,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };

        public MessageBoxLayout()
        {
            // The app's resources must hold a Color under Gray2 when this is built.
            this.BackgroundColor = (Color)Application.Current.Resources["Gray2"];
            // Long content scrolls instead of being cut off.
            this.Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(16, 40, 16, 40),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { this.box }
                }
            };
        }

        public View ChildView
        {
            get { return (View)this.GetValue(ChildViewProperty); }
            set { this.SetValue(ChildViewProperty, value); }
        }
    }
}
