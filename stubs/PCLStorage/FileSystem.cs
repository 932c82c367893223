// Stand-in for PCLStorage (not served here), written for this project: folders and files on the
// local disk. LocalStorage is the folder named by the environment variable TORBEMEX_STORAGE, else a
// "TorbeMex" folder under the user's local application data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }

    public enum ExistenceCheckResult { NotFound, FileExists, FolderExists }

    public enum FileAccess { Read, ReadAndWrite }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }

        Task<IFolder> GetFolderFromPathAsync(string path);
    }

    /// <summary>
    /// IFolder and IFile take no CancellationToken here, while the matching PCLStorage methods
    /// accept one as an optional last argument.
    /// </summary>
    public interface IFolder
    {
        string Name { get; }
        string Path { get; }

        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> GetFileAsync(string name);
        Task<ExistenceCheckResult> CheckExistsAsync(string name);
        Task<IList<IFile>> GetFilesAsync();
        Task<IList<IFolder>> GetFoldersAsync();
    }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }

        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new DiskFileSystem();

        class DiskFileSystem : IFileSystem
        {
            public IFolder LocalStorage
            {
                get
                {
                    var root = Environment.GetEnvironmentVariable("TORBEMEX_STORAGE");
                    if (string.IsNullOrEmpty(root))
                    {
                        root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TorbeMex");
                    }
                    Directory.CreateDirectory(root);
                    return new DiskFolder(root);
                }
            }

            public Task<IFolder> GetFolderFromPathAsync(string path)
            {
                return Task.FromResult<IFolder>(Directory.Exists(path) ? new DiskFolder(path) : null);
            }
        }
    }

    class DiskFolder : IFolder
    {
        public DiskFolder(string path)
        {
            Path = path;
        }

        public string Name => System.IO.Path.GetFileName(Path.TrimEnd(System.IO.Path.DirectorySeparatorChar));
        public string Path { get; }

        /// <summary>
        /// Like the other methods of this stub, the disk work runs synchronously on the calling
        /// thread and the returned task is already complete, whereas PCLStorage's desktop
        /// implementation moves such work off the calling thread first.
        /// </summary>
        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = Target(desiredName, option, Directory.Exists);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new DiskFolder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = Target(desiredName, option, File.Exists);
            if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
            {
                File.WriteAllBytes(path, new byte[0]);
            }
            return Task.FromResult<IFile>(new DiskFile(path));
        }

        public Task<IFile> GetFileAsync(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File not found: " + path, path);
            }
            return Task.FromResult<IFile>(new DiskFile(path));
        }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            var result = File.Exists(path) ? ExistenceCheckResult.FileExists
                : Directory.Exists(path) ? ExistenceCheckResult.FolderExists
                : ExistenceCheckResult.NotFound;
            return Task.FromResult(result);
        }

        public Task<IList<IFile>> GetFilesAsync()
        {
            return Task.FromResult<IList<IFile>>(Directory.GetFiles(Path).OrderBy(f => f).Select(f => (IFile)new DiskFile(f)).ToList());
        }

        public Task<IList<IFolder>> GetFoldersAsync()
        {
            return Task.FromResult<IList<IFolder>>(Directory.GetDirectories(Path).OrderBy(f => f).Select(f => (IFolder)new DiskFolder(f)).ToList());
        }

        string Target(string name, CreationCollisionOption option, Func<string, bool> exists)
        {
            var path = System.IO.Path.Combine(Path, name);
            if (exists(path) && option == CreationCollisionOption.FailIfExists)
            {
                throw new IOException("Already exists: " + path);
            }
            for (var i = 2; exists(path) && option == CreationCollisionOption.GenerateUniqueName; i++)
            {
                path = System.IO.Path.Combine(Path, $"{System.IO.Path.GetFileNameWithoutExtension(name)} ({i}){System.IO.Path.GetExtension(name)}");
            }
            return path;
        }
    }

    class DiskFile : IFile
    {
        public DiskFile(string path)
        {
            Path = path;
        }

        public string Name => System.IO.Path.GetFileName(Path);
        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess)
        {
            Stream stream = fileAccess == FileAccess.Read
                ? File.OpenRead(Path)
                : new FileStream(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
            return Task.FromResult(stream);
        }
    }

    public static class FileExtensions
    {
        public static Task<string> ReadAllTextAsync(this IFile file)
        {
            return Task.FromResult(File.ReadAllText(file.Path));
        }

        public static Task WriteAllTextAsync(this IFile file, string contents)
        {
            File.WriteAllText(file.Path, contents);
            return Task.CompletedTask;
        }
    }
}
