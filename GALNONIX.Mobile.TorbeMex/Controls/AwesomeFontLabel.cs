/*
 * Label whose constructor picks the Font Awesome font family by runtime platform.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
    public class AwesomeFontLabel : Label
    {
        public AwesomeFontLabel()
        {
            // Platforms other than Android and iOS keep the default font.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    this.FontFamily = "fontawesome-webfont.ttf#fontawesome-webfont";
                    break;
                case Device.iOS:
                    this.FontFamily = "fontawesome";
                    break;
            }
        }
    }
}
