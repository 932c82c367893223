using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// Shows a PDF file that was saved on the phone (Uri is its local path).
	public class PdfWebView : WebView
	{
		public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(PdfWebView), null,
			propertyChanged: (b, o, n) => ((PdfWebView)b).Source = n == null ? null : new UrlWebViewSource { Url = (string)n });

		public string Uri
		{
			get { return (string)GetValue(UriProperty); }
			set { SetValue(UriProperty, value); }
		}
	}
}
