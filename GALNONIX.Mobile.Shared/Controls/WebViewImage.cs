using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// Shows a theme image (an animated gif, say) in a web view, as wide as the view and as tall as the image's
	// OriginalImageWidth/OriginalImageHeight make it.
	public class WebViewImage : WebView
	{
		public static readonly BindableProperty AssetSrcProperty = BindableProperty.Create(nameof(AssetSrc), typeof(string), typeof(WebViewImage), null,
			propertyChanged: (b, o, n) => ((WebViewImage)b).ShowAsset());
		public static readonly BindableProperty OriginalImageWidthProperty = BindableProperty.Create(nameof(OriginalImageWidth), typeof(double), typeof(WebViewImage), 0d,
			propertyChanged: (b, o, n) => ((WebViewImage)b).FitHeight());
		public static readonly BindableProperty OriginalImageHeightProperty = BindableProperty.Create(nameof(OriginalImageHeight), typeof(double), typeof(WebViewImage), 0d,
			propertyChanged: (b, o, n) => ((WebViewImage)b).FitHeight());

		// data: URIs of the assets read so far, by file name
		static readonly Dictionary<string, string> sources = new Dictionary<string, string>();

		public WebViewImage()
		{
			// A change of width rescales the height.
			SizeChanged += (s, e) => FitHeight();
		}

		public string AssetSrc
		{
			get { return (string)GetValue(AssetSrcProperty); }
			set { SetValue(AssetSrcProperty, value); }
		}

		public double OriginalImageWidth
		{
			get { return (double)GetValue(OriginalImageWidthProperty); }
			set { SetValue(OriginalImageWidthProperty, value); }
		}

		public double OriginalImageHeight
		{
			get { return (double)GetValue(OriginalImageHeightProperty); }
			set { SetValue(OriginalImageHeightProperty, value); }
		}

		// Reads the assets now, so that moving between them later doesn't wait on the theme files.
		public void PreloadAssets(IEnumerable<string> assets)
		{
			foreach (var asset in assets ?? new string[0])
				GetSource(asset);
		}

		static string GetSource(string asset)
		{
			// The cache is static and shared by every instance, so it is locked. The read happens
			// inside the lock, so two first requests for one asset wait instead of both reading
			// it.
			lock (sources)
			{
				// Entries are never removed, so each asset is read once per process.
				if (!sources.TryGetValue(asset, out var source))
				{
					source = ControlHelpers.GetThemer().GetSourceString(asset);
					sources[asset] = source;
				}
				return source;
			}
		}

		void ShowAsset()
		{
			Source = string.IsNullOrEmpty(AssetSrc) ? null
				: new HtmlWebViewSource { Html = $"<img src=\"{GetSource(AssetSrc)}\" alt=\"{AssetSrc}\" style=\"width:100%\" />" };
		}

		void FitHeight()
		{
			// Both a laid-out width and an original width are needed. For example, Width 360 with
			// an 800×600 original gives HeightRequest 360*600/800 = 270.
			if (Width > 0 && OriginalImageWidth > 0)
				HeightRequest = Math.Round(Width * OriginalImageHeight / OriginalImageWidth);
		}
	}
}
