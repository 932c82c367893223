/*
 * Plain data holder for one entry in a file listing, with an Icon string chosen from its Type.
 */
namespace GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic
{
    public class FileSystemItem
    {
        public string Name { get; set; }

        public string Path { get; set; }
        
        public FileSystemItemType Type { get; set; }
        
        public string Icon
        {
            get
            {
                // File and Folder each map to a fixed glyph string; any other Type yields null.
                switch (this.Type)
                {
                    case FileSystemItemType.File:
                        return "\uf016";
                    case FileSystemItemType.Folder:
                        return "\uf114";
                    default:
                        return null;
                }
            }
        }
    }
}
