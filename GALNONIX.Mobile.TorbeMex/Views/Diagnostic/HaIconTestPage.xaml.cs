/*
 * Builds one row for each of the 60 code points from U+E900 to U+E93B, pairing the code's
 * escape-style text with its glyph drawn by HaIconFontLabel.
 */
using GALNONIX.Mobile.Shared.Controls;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Diagnostic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HaIconTestPage : DiagnosticPage
    {
        public HaIconTestPage()
        {
            InitializeComponent();

            Enumerable.Range(0xe900, 60)
                      .Select(i => (Label: $"\\u{i:x4}", Icon: char.ConvertFromUtf32(i).ToString()))
                      .ToList()
                      .ForEach(c => MakeRow(c.Label, c.Icon));
        }

        void MakeRow(string label, string icon)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            layout.Children.Add(
                new Label
                {
                    Text = label
                }
            );

            layout.Children.Add(new HaIconFontLabel
            {
                Text = icon,
                FontSize = 50
            });

            stackLayout.Children.Add(layout);
        }
    }
}
