/*
 * Shows one member card image enlarged, giving its view model the image index, member number, page
 * elements and navigation, then loading once on first appearance and re-laying out on each size
 * change.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Plan;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Plan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZoomCardPage : BaseContentPage
    {
        public ZoomCardPage(int imageIndex, string memberNumber)
        {
            InitializeComponent();

            // These assignments follow InitializeComponent because it creates the named XAML
            // elements such as image and contentView.
            viewModel.ImageIndex = imageIndex;
            viewModel.MemberNumber = memberNumber;
            viewModel.Image = image;
            viewModel.ContentView = contentView;
            viewModel.Navigation = Navigation;

            FirstAppearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };

            SizeChanged += async (s, e) =>
            {
                // A sender that is not a ContentPage arrives as null.
                await viewModel.PageSizeChanged(s as ContentPage);
            };
        }
    }
}
