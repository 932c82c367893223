/*
 * Loads one file's name, path and full text into bindable properties for a diagnostic view, and
 * raises ShowActivityIndicator while the read is pending.
 */
using GALNONIX.Mobile.Shared.Helpers;
using PCLStorage;
using System.Threading.Tasks;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic
{
    internal class FilePageViewModel : ObservableObject
    {
        private string title;
        private string content;
        private string path;
        private bool showActivityIndicator;

        public string Title
        {
            get { return this.title; }
            set { this.SetProperty(ref this.title, value); }
        }

        public string Content
        {
            get { return this.content; }
            set { this.SetProperty(ref this.content, value); }
        }

        public string Path
        {
            get { return this.path; }
            set { this.SetProperty(ref this.path, value); }
        }

        public bool ShowActivityIndicator
        {
            get { return this.showActivityIndicator; }
            set { this.SetProperty(ref this.showActivityIndicator, value); }
        }

        public async Task LoadAsync(IFile file)
        {
            // The indicator is set before any other property so the view shows it during the
            // awaited read; if ReadAllTextAsync throws, it stays true.
            this.ShowActivityIndicator = true;
            this.Title = file.Name;
            this.Path = file.Path;
            // Reads the whole file as one string, so the full content is held in memory.
            this.Content = await file.ReadAllTextAsync();
            this.ShowActivityIndicator = false;
        }
    }
}
