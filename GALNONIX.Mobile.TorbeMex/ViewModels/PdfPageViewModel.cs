/*
 * Loads a PDF through a caller-supplied download delegate and, on success, passes a PdfWebView
 * pointing at the downloaded file path to a caller-supplied callback.
 */
using System;
using System.Threading.Tasks;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;
using WebView = GALNONIX.Mobile.Shared.Controls.WebView;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    public class PdfPageViewModel : BaseNavBarViewModel
    {
        public Func<Task<Errorable<DownloadFileResult>>> GetDownloadTask { get; set; }

        public Action<View> SetChildView { get; set; }

        protected override async Task CustomLoadAsync()
        {
            var fileService = DependencyService.Get<FileService>();

            // GetDownloadTask and SetChildView must both be set before loading runs; when Validate
            // rejects the response, no view is set.
            var response = await GetDownloadTask();

            if (!Validate(response))
            {
                return;
            }

            SetChildView(new PdfWebView {Uri = response.Model.FilePath});
        }
    }
}
