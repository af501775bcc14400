/*
 * File storage contract built on PCLStorage folders and files, addressed by deck id and snapshot
 * id. Snapshot images are saved from SKData in several variants, with annotations, without them or
 * as a thumbnail, and each save returns a string. They are read back as an SKBitmap or an IFile.
 */
using System.Threading.Tasks;
using MvvmCross;
using PCLStorage;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Services;
using SkiaSharp;

namespace Fentenex.Quavodor.Core
{
    public interface IFileService
    {
        IFolder RootFolder { get; }

        Task<IFolder> GetOrCreateFolder(string folderName);

        Task<IFile> GetFileInFolder(string folderName, string fileName);

        Task<IFile> CreateFileAsync(string fileName, CreationCollisionOption option);

        Task<bool> RemoveFolder(string folderName);

        Task<string> SaveSnapshot(SKData data, string snapshotId, string deckId);

        Task<string> SaveSnapshotWithAnnotations(SKData data, string snapshotId, string deckId);

        Task<string> SaveSnapshotWithoutAnnotations(SKData data, string snapshotId, string deckId);

        Task<string> SaveThumbnailWithAnnotations(SKData dataWithAnnotations, string snapshotId, string deckId);

        Task<SKBitmap> GetImageFromSnapshotId(string snapshotId, string deckId, bool getWithDrawablesIfExists);

        Task DeleteSnapshotById(string snapshotId, string deckId);

        Task DeleteRemarksSnapshotById(string snapshotId, string deckId);

        /// <summary>
        /// Parameter order here is deckId then snapshotId, the reverse of the save, load and delete
        /// methods above.
        /// </summary>
        Task<IFile> GetSnapshotWithAnnotations(string deckId, string snapshotId, bool tryToGetImageWithAnnotationsFirst);

        Task<IFile> GetSnapshotThumbnail(string deckId, string snapshotId);

        Task<IFolder> GetRootFolder();
    }
}
