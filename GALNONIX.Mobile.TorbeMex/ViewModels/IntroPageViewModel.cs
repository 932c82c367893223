/*
 * Runs a three-page introduction. The constructor shows page 0, and Next advances pageIndex and
 * copies that entry from the static PageContents list into bindable properties. Skip, or pressing
 * Next on the last page, ends the intro. Ending sets SkipIntroPage in the persistent cache,
 * flushes it and swaps the app's main page to RedirectPage. All property setters are private, so
 * every change comes from SetPageContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;

using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public class IntroPageViewModel : ObservableObject
    {
        readonly IDependencyService dependencyService;

        /// <summary>
        /// Returns each page's web view asset name, one per page in PageContents order; with the
        /// current list that is three names. It is static, so it can be read without an instance.
        /// </summary>
        public static string[] WebViewImageAssets => PageContents.Select(pc => pc.WebViewImageAsset).ToArray();


        string webViewImageAsset;
        public string WebViewImageAsset
        {
            get { return webViewImageAsset; }
            private set { SetProperty(ref webViewImageAsset, value); }
        }

        bool showWebViewImageAsset;
        public bool ShowWebViewImageAsset
        {
            get { return showWebViewImageAsset; }
            private set { SetProperty(ref showWebViewImageAsset, value); }
        }

        double webViewImageAssetWidth;
        public double WebViewImageAssetWidth
        {
            get { return webViewImageAssetWidth; }
            private set { SetProperty(ref webViewImageAssetWidth, value); }
        }

        double webViewImageAssetHeight;
        public double WebViewImageAssetHeight
        {
            get { return webViewImageAssetHeight; }
            private set { SetProperty(ref webViewImageAssetHeight, value); }
        }

        ImageSource imageAsset;
        public ImageSource ImageAsset
        {
            get { return imageAsset; }
            private set { SetProperty(ref imageAsset, value); }
        }

        bool showImageAsset;
        public bool ShowImageAsset
        {
            get { return showImageAsset; }
            private set { SetProperty(ref showImageAsset, value); }
        }

        string header;
        public string Header
        {
            get { return header; }
            private set { SetProperty(ref header, value); }
        }

        string paragraph;
        public string Paragraph
        {
            get { return paragraph; }
            private set { SetProperty(ref paragraph, value); }
        }

        string progress;
        public string Progress
        {
            get { return progress; }
            private set { SetProperty(ref progress, value); }
        }

        string button;
        public string Button
        {
            get { return button; }
            private set { SetProperty(ref button, value); }
        }

        /// <summary>
        /// Zero-based position in PageContents; it starts at 0 so the constructor shows the first
        /// page, and only Next changes it.
        /// </summary>
        int pageIndex;

        public ICommand Skip => new Command(() =>
        {
            ExitIntro();
        });

        public ICommand Next => new Command(() =>
        {
            pageIndex++;

            // Handles passing the last page: from pageIndex 2, Next makes it 3, which equals the
            // Count of 3, so the intro ends instead of indexing past the list.
            if (pageIndex >= PageContents.Count)
            {
                ExitIntro();
            }
            else
            {
                SetPageContent();
            }
        });


        /// <summary>
        /// The default constructor uses DependencyServiceWrapper; any IDependencyService passed to
        /// the other overload must supply Themer and UnsecurePersistentCache.
        /// </summary>
        public IntroPageViewModel() : this(new DependencyServiceWrapper())
        {
        }

        public IntroPageViewModel(IDependencyService dependencyService)
        {
            this.dependencyService = dependencyService;

            // Fills the properties for page 0 right away so the view has content when it first
            // binds.
            SetPageContent();
        }

        /// <summary>
        /// Copies the entry at pageIndex into the bound properties; pageIndex must lie in
        /// 0..Count-1 or the list indexer throws.
        /// </summary>
        void SetPageContent()
        {
            var themer = dependencyService.Get<Themer>();

            var content = PageContents[pageIndex];

            // The flag is set first and the asset fields only when an asset exists. For an entry
            // without one, the earlier page's name and size stay in the properties and only the
            // flag hides them.
            ShowWebViewImageAsset = !String.IsNullOrEmpty(content.WebViewImageAsset);
            if (ShowWebViewImageAsset)
            {
                WebViewImageAsset = content.WebViewImageAsset;
                WebViewImageAssetWidth = content.WebViewImageAssetWidth;
                WebViewImageAssetHeight = content.WebViewImageAssetHeight;
            }

            ShowImageAsset = !String.IsNullOrEmpty(content.ImageAsset);
            if (ShowImageAsset)
            {
                // ImageAsset holds a name that Themer turns into an ImageSource, while web view
                // assets pass through as plain file names.
                ImageAsset = themer.GetImageSource(content.ImageAsset);
            }

            Header = content.Header;

            Paragraph = content.Paragraph;

            Progress = content.Progress;

            Button = content.Button;
        }

        /// <summary>
        /// Static description of one page; a null or empty asset name means that kind of image is
        /// hidden.
        /// </summary>
        class PageContent
        {
            public string WebViewImageAsset { get; set; }

            public double WebViewImageAssetWidth { get; set; }

            public double WebViewImageAssetHeight { get; set; }

            public string ImageAsset { get; set; }

            public string Header { get; set; }

            public string Paragraph { get; set; }

            public string Progress { get; set; }

            public string Button { get; set; }
        }

        /// <summary>
        /// Shared by all instances. Each Progress string marks its own position among the three
        /// pages, and only the last page uses a different button label.
        /// </summary>
        static List<PageContent> PageContents = new List<PageContent>
        {
            new PageContent
            {
                WebViewImageAsset = "introHally.gif",
                WebViewImageAssetWidth = 981,
                WebViewImageAssetHeight = 981,
                ImageAsset = null,
                Header = "",
                Paragraph = "We’re excited to introduce Hally – your ally in all things health.",
                Progress = "● ○ ○",
                Button = "Next"
            },
            new PageContent
            {
                WebViewImageAsset = "introManageHealth.gif",
                WebViewImageAssetWidth = 981,
                WebViewImageAssetHeight = 981,
                ImageAsset = null,
                Header = "Easily manage your health.",
                Paragraph = "Access your plan details including health reminders, claims, ID cards, account activity, and interact directly with our customer solutions team.",
                Progress = "○ ● ○",
                Button = "Next"
            },
            new PageContent
            {
                WebViewImageAsset = "introAnytime.gif",
                WebViewImageAssetWidth = 981,
                WebViewImageAssetHeight = 981,
                ImageAsset = null,
                Header = "Get care anytime, anywhere.",
                Paragraph = "Hally provides convenient access to your primary care physician and urgent care facilities, and a new search to quickly find other providers in your area.",
                Progress = "○ ○ ●",
                Button = "Okay, got it"
            },
        };

        /// <summary>
        /// RedirectPageViewModel returns IntroPage whenever SkipIntroPage is false, so this flag is
        /// what keeps the redirect from sending the user straight back here.
        /// </summary>
        void ExitIntro()
        {
            var cache = dependencyService.Get<UnsecurePersistentCache>();

            cache.SkipIntroPage = true;

            cache.Flush();

            Application.Current.MainPage = new RedirectPage();
        }
    }
}
