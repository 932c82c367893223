/*
 * Backs a full-screen view of one side of an ID card. It fetches the member's card images, shows
 * the side at ImageIndex and scales it to fill the content area. The page reports size changes
 * through PageSizeChanged, which tracks portrait or landscape; in portrait the image is turned a
 * quarter turn. The flip action swaps the index between 0 and 1 and reloads. TrySetImage is also
 * used by CardPageViewModel.
 */
using System;
using System.IO;
using Xamarin.Forms;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Plan;
using GALNONIX.Mobile.Shared.Models;
using System.Threading.Tasks;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Plan
{
    public class ZoomCardPageViewModel : BaseNavBarViewModel
    {
        #region Commands

	    enum PageOrientation { Portrait, Landscape}
	    /// <summary>
	    /// Null until the page first reports a usable size; scaling waits until it is known.
	    /// </summary>
	    private PageOrientation? orientation;
	    /// <summary>
	    /// Load runs again on every flip, so this flag keeps the size-changed handler from being
	    /// attached more than once.
	    /// </summary>
	    private bool hasSetImageSizeChangeEvent;

	    public int ImageIndex { get; set; }
	    public string MemberNumber { get; set; }

	    public Image Image { get; set; }
	    public ContentView ContentView { get; set; }

	    public ZoomCardPageViewModel()
	    {
	        // Initialize nav bar details
	        ShowBackIcon = true;

	        ActionButtonText = "Flip card";
	        ShowFooter = false;
	        NavBarActionCommand = new Command(async () =>
	        {
	            // Toggles between front (0) and back (1); the reload fetches the images again.
	            ImageIndex = ImageIndex==0 ? 1 : 0;
	            await CustomLoadAsync();
	        });
	    }

        public async Task PageSizeChanged(ContentPage contentPage)
	    {
	        if (contentPage == null)
	            return;

	        // Zero or negative sizes arrive before layout and cannot give an orientation.
	        if (contentPage.Width <= 0 ||
	            contentPage.Height <= 0)
                return;

            var newOrientation = contentPage.Width > contentPage.Height ? PageOrientation.Landscape : PageOrientation.Portrait;
            // Rescales only on the first usable size or when orientation changes; for example, a
            // 400 by 700 page is portrait, and resizing to 380 by 700 does nothing here.
            if (!orientation.HasValue || orientation.Value != newOrientation)
	        {
	            orientation = newOrientation;

                await ScaleImage();
	        }
	    }

	    #endregion

	    #region Protected Interface

	    protected override async Task CustomLoadAsync()
        {
            var session = DependencyService.Get<Session>();

            var cardService = DependencyService.Get<ICardService>();
            var errorableAssets = await cardService.GetCardImagesAsync(session.AccessToken, MemberNumber);
            if (!Validate(errorableAssets))
            {
                return;
            }

            // A missing side becomes an error message on the same result and is passed through
            // Validate again so it reaches the user.
            if (!TrySetImage(errorableAssets, Image, ImageIndex))
            {
                errorableAssets.UserFriendlyError = "Card image was not found.";
                Validate(errorableAssets);
                return;
            }

	        if (!hasSetImageSizeChangeEvent)
	        {
	            Image.SizeChanged += async (s, e) =>
	            {
	                await ScaleImage();
	            };

	            hasSetImageSizeChangeEvent = true;
	        }
        }

        #endregion

        #region Helpers

        public static bool TrySetImage(Errorable<Assets> errorableAssets, Image image, int index)
        {
            // Any null along the path, an out-of-range index or a null entry leaves the image
            // untouched and returns false.
            var imageBytesList = errorableAssets?.Model?.BenefitsIdCardImagesList;
            if (imageBytesList == null ||
                index < 0 ||
                index >= imageBytesList.Count ||
                imageBytesList[index] == null)
            {
                return false;
            }

            // The factory builds a fresh MemoryStream each time the source is read, so the image
            // can be loaded more than once.
            image.Source = ImageSource.FromStream(() =>
            {
                return new MemoryStream(imageBytesList[index]);
            });

            return true;
        }

        private async Task ScaleImage()
        {
            // A width under one means the image has not been laid out yet.
            if (Image.Width < 1 ||
                !orientation.HasValue)
            {
                return;
            }

            var portrait = orientation.Value == PageOrientation.Portrait;

		    // In portrait the image is turned 90 degrees, so its laid-out width is what runs
		    // vertically, which is why width and height swap below.
		    Image.Rotation = portrait ? 90: 0;

            // Generally good to use full height
            var imageHeight = portrait ? Image.Width : Image.Height;
            var scaleHeight = ContentView.Height / imageHeight;

            var imageWidth = portrait ? Image.Height: Image.Width;
            var scaleWidth = ContentView.Width / imageWidth;

            // The smaller ratio lets the card fit both ways. For example, a 300 by 190 image in
            // portrait inside a 360 by 640 view gives 640/300 ≈ 2.13 and 360/190 ≈ 1.89, so the
            // scale is 1.89.
            var scale = Math.Min(scaleHeight, scaleWidth);

            await Image.ScaleTo(scale);
        }

	    #endregion
	}
}
