/*
 * WebView subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
    public class CustomWebView : WebView
    {
        public CustomWebView() : base()
        {

        }
    }
}
