/*
 * Lists the contents of a PCLStorage folder for a diagnostic browser. LoadAsync sets Title and
 * Path to the folder's path, then awaits the file list and the subfolder list. It replaces Items
 * with a new list, files first and folders after, each mapped to a FileSystemItem tagged with its
 * type, and shows the activity indicator while this runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared.Helpers;
using PCLStorage;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic
{
    public class FolderPageViewModel : ObservableObject
    {
        private string title;
        public string Title
        {
            get { return this.title; }
            set { this.SetProperty(ref this.title, value); }
        }

        private List<FileSystemItem> items;
        public List<FileSystemItem> Items
        {
            get { return this.items; }
            set { this.SetProperty(ref this.items, value); }
        }
        
        private string path;
        public string Path
        {
            get { return this.path; }
            set { this.SetProperty(ref this.path, value); }
        }

        private bool showActivityIndicator;

        public bool ShowActivityIndicator
        {
            get { return this.showActivityIndicator; }
            set { this.SetProperty(ref this.showActivityIndicator, value); }
        }
        
        public async Task LoadAsync(IFolder folder)
        {
            // Nothing catches a failure from GetFilesAsync or GetFoldersAsync, so if either
            // throws, the indicator stays on and Items keeps its previous value.
            this.ShowActivityIndicator = true;

            this.Title = folder.Path;

            this.Path = folder.Path;

            var files = await folder.GetFilesAsync();
            var folders = await folder.GetFoldersAsync();

            // The list is assigned while still empty and filled afterwards; List<T> raises no
            // notifications of its own as items are added.
            this.Items = new List<FileSystemItem>();

            this.Items.AddRange(files.Select(f => new FileSystemItem { Name = f.Name, Path = f.Path, Type = FileSystemItemType.File }));
            // Folders follow all files, with no sorting beyond the order the storage calls return.
            this.Items.AddRange(folders.Select(d => new FileSystemItem { Name = d.Name, Path = d.Path, Type = FileSystemItemType.Folder }));

            this.ShowActivityIndicator = false;
        }
    }
}
