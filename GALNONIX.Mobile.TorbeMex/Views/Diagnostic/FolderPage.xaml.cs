/*
 * Shows a folder's contents through its view model and lets the user drill into entries. Tapping a
 * folder pushes another FolderPage, and tapping a file pushes a FilePage. The selection is cleared
 * after every tap, so the same row can be tapped again.
 */
using System;
using PCLStorage;
using GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Diagnostic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FolderPage : DiagnosticPage
    {
        public FolderPage(IFolder folder)
        {
            InitializeComponent();

            // Appearing fires again when a pushed page is popped, so the listing reloads on
            // return.
            Appearing += async (s, e) => await viewModel.LoadAsync(folder);

            listView.ItemSelected += OnItemSelected;
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is FileSystemItem item))
            {
                listView.SelectedItem = null;
                return;
            }

            switch (item.Type)
            {
                case FileSystemItemType.File:
                    // The file is looked up by name inside the folder whose path the view model
                    // holds.
                    var currentPath = (BindingContext as FolderPageViewModel)?.Path;
                    var fileFolder = await FileSystem.Current.GetFolderFromPathAsync(currentPath);
                    var file = await fileFolder.GetFileAsync(item.Path);
                    await Navigation.PushAsync(new FilePage(file));
                    break;

                case FileSystemItemType.Folder:
                    var folder = await FileSystem.Current.GetFolderFromPathAsync(item.Path);
                    await Navigation.PushAsync(new FolderPage(folder));
                    break;
            }

            listView.SelectedItem = null;
        }
    }
}
