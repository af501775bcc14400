// Stand-in for PCLStorage 1.0 (not served here): folders and files over System.IO.
// LocalStorage is the "files" folder of the app's data folder (environment variable
// QUAVODOR_DATA, read at each use; default <temp>/quavodor), like Android's FilesDir.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum FileAccess
    {
        Read,
        ReadAndWrite
    }

    /// <summary>
    /// Only two of PCLStorage's four options exist in this stub; its GenerateUniqueName (0) and
    /// FailIfExists (2) are missing, which is why the members kept here hold the values 1 and 3.
    /// </summary>
    public enum CreationCollisionOption
    {
        ReplaceExisting = 1,
        OpenIfExists = 3
    }

    /// <summary>
    /// PCLStorage also offers GenerateUniqueName and FailIfExists; this stub can only replace an
    /// existing file.
    /// </summary>
    public enum NameCollisionOption
    {
        ReplaceExisting = 1
    }

    public enum ExistenceCheckResult
    {
        NotFound,
        FileExists,
        FolderExists
    }

    public static class PortablePath
    {
        public static char DirectorySeparatorChar => Path.DirectorySeparatorChar;
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
        Task<IFolder> GetFolderFromPathAsync(string path, CancellationToken cancellationToken = default);
    }

    public interface IFolder
    {
        string Name { get; }
        string Path { get; }
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default);
        Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default);
        Task<IList<IFile>> GetFilesAsync(CancellationToken cancellationToken = default);
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default);
        Task<IFolder> GetFolderAsync(string name, CancellationToken cancellationToken = default);
        Task<IList<IFolder>> GetFoldersAsync(CancellationToken cancellationToken = default);
        Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default);
        Task DeleteAsync(CancellationToken cancellationToken = default);
    }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default);
        Task DeleteAsync(CancellationToken cancellationToken = default);
        Task MoveAsync(string newPath, NameCollisionOption collisionOption = NameCollisionOption.ReplaceExisting, CancellationToken cancellationToken = default);
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new DesktopFileSystem();
    }

    public class DesktopFileSystem : IFileSystem
    {
        public IFolder LocalStorage
        {
            get
            {
                var data = Environment.GetEnvironmentVariable("QUAVODOR_DATA");
                var root = System.IO.Path.Combine(string.IsNullOrEmpty(data) ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "quavodor") : data, "files");
                Directory.CreateDirectory(root);
                return new FileSystemFolder(root);
            }
        }

        /// <summary>Null when the folder does not exist.</summary>
        public Task<IFolder> GetFolderFromPathAsync(string path, CancellationToken cancellationToken = default)
            => Task.FromResult<IFolder>(Directory.Exists(path) ? new FileSystemFolder(path) : null);
    }

    public class FileSystemFolder : IFolder
    {
        public FileSystemFolder(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
        }

        public string Name { get; }
        public string Path { get; }

        /// <summary>
        /// The cancellation token is ignored here and all work runs synchronously on the caller's
        /// thread, whereas PCLStorage first moves off the main thread and honours cancellation
        /// before it touches the disk.
        /// </summary>
        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
            {
                File.Create(path).Dispose();
            }
            return Task.FromResult<IFile>(new FileSystemFile(path));
        }

        public Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default)
        {
            var path = System.IO.Path.Combine(Path, name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File does not exist: " + path, path);
            }
            return Task.FromResult<IFile>(new FileSystemFile(path));
        }

        public Task<IList<IFile>> GetFilesAsync(CancellationToken cancellationToken = default)
            => Task.FromResult<IList<IFile>>(Directory.GetFiles(Path).Select(f => (IFile)new FileSystemFile(f)).ToList());

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new FileSystemFolder(path));
        }

        public Task<IFolder> GetFolderAsync(string name, CancellationToken cancellationToken = default)
        {
            var path = System.IO.Path.Combine(Path, name);
            if (!Directory.Exists(path))
            {
                throw new DirectoryNotFoundException("Directory does not exist: " + path);
            }
            return Task.FromResult<IFolder>(new FileSystemFolder(path));
        }

        public Task<IList<IFolder>> GetFoldersAsync(CancellationToken cancellationToken = default)
            => Task.FromResult<IList<IFolder>>(Directory.GetDirectories(Path).Select(d => (IFolder)new FileSystemFolder(d)).ToList());

        public Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default)
        {
            var path = System.IO.Path.Combine(Path, name);
            return Task.FromResult(File.Exists(path) ? ExistenceCheckResult.FileExists
                : Directory.Exists(path) ? ExistenceCheckResult.FolderExists : ExistenceCheckResult.NotFound);
        }

        /// <summary>
        /// Any folder is deleted recursively in this stub, including the LocalStorage root;
        /// PCLStorage refuses to delete its root storage folder and throws instead.
        /// </summary>
        public Task DeleteAsync(CancellationToken cancellationToken = default)
        {
            Directory.Delete(Path, true);
            return Task.CompletedTask;
        }
    }

    public class FileSystemFile : IFile
    {
        public FileSystemFile(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
        }

        public string Name { get; private set; }
        public string Path { get; private set; }

        /// <summary>Opens the existing file without truncating it.</summary>
        public Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default)
            => Task.FromResult<Stream>(fileAccess == FileAccess.Read
                ? new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read)
                : new FileStream(Path, FileMode.Open, System.IO.FileAccess.ReadWrite, FileShare.ReadWrite));

        public Task DeleteAsync(CancellationToken cancellationToken = default)
        {
            if (!File.Exists(Path))
            {
                throw new FileNotFoundException("File does not exist: " + Path, Path);
            }
            File.Delete(Path);
            return Task.CompletedTask;
        }

        public Task MoveAsync(string newPath, NameCollisionOption collisionOption = NameCollisionOption.ReplaceExisting, CancellationToken cancellationToken = default)
        {
            File.Move(Path, newPath, collisionOption == NameCollisionOption.ReplaceExisting);
            Path = newPath;
            Name = System.IO.Path.GetFileName(newPath);
            return Task.CompletedTask;
        }
    }
}
