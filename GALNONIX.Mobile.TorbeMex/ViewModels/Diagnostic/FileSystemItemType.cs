/*
 * Distinguishes files (0) from folders (1) with explicit values.
 */
namespace GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic
{
    public enum FileSystemItemType
    {
        File = 0,
        Folder = 1
    }
}
