/*
 * Shows a downloaded PDF in a page. Each constructor reduces its arguments to a function that
 * returns the download task. The second Initialize hands that function, the title and a callback
 * that fills the nav bar layout's child slot to the view model. Loading starts only when the page
 * first appears, so nothing is downloaded before then.
 */
#pragma warning disable 1591

using System.Linq;

namespace GALNONIX.Mobile.TorbeMex.Views {
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class PdfPage : global::GALNONIX.Mobile.TorbeMex.Views.BaseContentPage {
		
		public PdfPage (string pageTitle, global::System.Func<global::System.Threading.Tasks.Task<GALNONIX.Mobile.Shared.Models.Errorable<GALNONIX.Mobile.Shared.Models.DownloadFileResult>>> getDownloadTask) {
			this.Initialize (pageTitle, getDownloadTask);
		}

		public PdfPage(string pageTitle, string fileName, global::System.Uri uri, string accessToken = null) {
			this.Initialize(pageTitle, fileName, uri, accessToken);
		}

		public PdfPage(string pageTitle, string relativeUri, string accessToken = null) {
			global::System.Uri uri;
			if (!global::System.Uri.TryCreate(new global::System.Uri("https://www.provider.example/"), relativeUri, out uri)) {
				throw new global::System.Exception($"Could not create uri for relativeUri value '{relativeUri}'.");
			}
			
			var fileName = uri.Segments.LastOrDefault();
			if (fileName == null) {
				throw new global::System.NullReferenceException($"Could not get file name from relativeUri value '{relativeUri}'.");
			}
			
			this.Initialize(pageTitle, fileName, uri, accessToken);
		}

		void Initialize(string pageTitle, string fileName, global::System.Uri uri, string accessToken = null) {
			// The lambda captures the arguments, so no request is made until the view model calls
			// it; the date passed is one day after the call.
			this.Initialize(
				pageTitle,
				() => global::Xamarin.Forms.DependencyService.Get<GALNONIX.Mobile.TorbeMex.Services.FileService>()
					.DownloadFileAsync(uri, fileName, global::System.DateTime.Now.AddDays(1), accessToken));
		}

		void Initialize(string pageTitle, global::System.Func<global::System.Threading.Tasks.Task<GALNONIX.Mobile.Shared.Models.Errorable<GALNONIX.Mobile.Shared.Models.DownloadFileResult>>> getDownloadTask) {
			InitializeComponent();
			this.Title = pageTitle;
			this.viewModel.ShowBackIcon = true;
			this.viewModel.Navigation = this.Navigation;
			this.viewModel.HeaderText = pageTitle;
			this.viewModel.GetDownloadTask = getDownloadTask;
			this.viewModel.SetChildView = v => {
				this.navBarLayout.ChildView = v;
			};

			this.FirstAppearing += async (s, e) => {
				await this.viewModel.LoadAsync();
			};
		}
	}
}
#pragma warning restore 1591
