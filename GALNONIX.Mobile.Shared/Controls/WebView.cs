namespace GALNONIX.Mobile.Shared.Controls
{
	// The shared library's web view: the base of PdfWebView and WebViewImage.
	public class WebView : Xamarin.Forms.WebView
	{
	}
}
