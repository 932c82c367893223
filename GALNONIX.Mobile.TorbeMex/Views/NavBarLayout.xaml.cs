/*
 * Exposes header, main and footer slots as properties that read and write the Content of inner
 * holders created by InitializeComponent; ChildView is the content property, so views nested in
 * this element in XAML land in the middle slot.
 */
#pragma warning disable 1591



namespace GALNONIX.Mobile.TorbeMex.Views {
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[global::Xamarin.Forms.ContentPropertyAttribute("ChildView")]
	public partial class NavBarLayout : global::Xamarin.Forms.ContentView {
		
		/// <summary>
		/// InitializeComponent must run first, because it creates the holders used below.
		/// </summary>
		public NavBarLayout () {
			InitializeComponent ();			
			this.HeaderContentView.Margin = new global::Xamarin.Forms.Thickness(0d, 10d, 0d, 0d);
		}

		public global::Xamarin.Forms.View HeaderView {
			get => this.HeaderContentView.Content;
			set => this.HeaderContentView.Content = value;
		}

		public global::Xamarin.Forms.View ChildView {
			get => this.ContentView.Content;
			set => this.ContentView.Content = value;
		}

		public global::Xamarin.Forms.View FooterView {
			get => this.FooterContentView.Content;
			set => this.FooterContentView.Content = value;
		}

		public global::Xamarin.Forms.ScrollView ScrollView => scrollView;
	}
}
#pragma warning restore 1591
