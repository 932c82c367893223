/*
 * Sets up a diagnostic page whose two web views compare inline HTML showing a remote animated
 * image with a page loaded directly by URL.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Diagnostic
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class AnimatedImageTestPage : ContentPage
    {
        public AnimatedImageTestPage()
        {
            InitializeComponent();

            webView1.Source = new HtmlWebViewSource
            {
                Html = @"<html><body>
                      <h1>Xamarin.Forms.WebView</h1>
                      <p>Animated Image Test.</p>
                      <img style=""width:100%;background-color:green"" src=""https://i.giphy.com/media/t9iEBuwqEpiGk/source.gif"">
                      </body></html>",
                BaseUrl = "https://"
            };
            // Reload runs after the source is set, asking the first view to render the new HTML.
            webView1.Reload();
            webView2.Source = "http://www.google.com";
        }
    }
}
