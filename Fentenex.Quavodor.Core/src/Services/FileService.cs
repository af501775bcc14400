/*
 * Stores and loads snapshot images as JPEG files in a folder per deck inside the app's local
 * storage. Each method gets the root folder from GetRootFolder, which caches it on its first call,
 * then works in the folder named by the deck id. One snapshot id maps to up to four files by
 * suffix: -Image, -Annotation, -WithoutAnnotation and -Thumbnail. The save methods write these
 * files, the getters choose among them, and the delete methods remove them.
 */
namespace Fentenex.Quavodor.Core.Services
{
  using Utils.Extensions;
  using MvvmCross;
  using MvvmCross.Logging;
  using PCLStorage;
  using SkiaSharp;
  using System.IO;
  using System.Threading.Tasks;

  /// <inheritdoc />
  public class FileService : IFileService
  {
    /// <summary>
    /// Used only by SaveThumbnail to shrink the image bytes.
    /// </summary>
    private readonly Interfaces.IImageResizer _imageResizer;

    /// <summary>
    /// Filled by GetRootFolder. In this class the constructor's call completes synchronously, so
    /// the field is set before construction ends.
    /// </summary>
    protected IFolder _rootFolder;

    /// <inheritdoc />
    public IFolder RootFolder => this._rootFolder;

    /// <inheritdoc />
    public FileService(Interfaces.IImageResizer imageResizer)
    {
      this._imageResizer = imageResizer;
      // Virtual call from the constructor. An override of GetRootFolder that does not complete
      // synchronously may leave _rootFolder null for a while.
      this.GetRootFolder().Forget();
    }

    /// <inheritdoc />
    public async Task<IFolder> GetOrCreateFolder(string folderName)
    {
      // OpenIfExists returns an existing folder of that name, so repeated calls are harmless.
      // Every deck-scoped method below goes through this call, so even reading a deck's files
      // creates the deck's folder if it is missing.
      return await (await this.GetRootFolder()).CreateFolderAsync(folderName, CreationCollisionOption.OpenIfExists);
    }

    /// <inheritdoc />
    public async Task<IFile> GetFileInFolder(string folderName, string fileName)
    {
      // A missing folder, a missing file or any thrown exception all yield null; an exception's
      // message is only traced.
      try
      {
        var rootFolder = await this.GetRootFolder();
        // Checks for the folder instead of creating it, so reading through this method never
        // creates a deck folder.
        if (await rootFolder.CheckExistsAsync(folderName) == ExistenceCheckResult.FolderExists)
        {
          var folder = await rootFolder.GetFolderAsync(folderName);
          if (await folder.CheckExistsAsync(fileName) == ExistenceCheckResult.FileExists)
          {
            return await folder.GetFileAsync(fileName);
          }

          return null;
        }

        return null;
      }
      catch (System.Exception exception)
      {
        Mvx.IoCProvider.Resolve<IMvxLog>().Trace(exception.Message);
        return null;
      }
    }

    /// <inheritdoc />
    public async Task<IFile> CreateFileAsync(string fileName, CreationCollisionOption option)
    {
      // Creates the file in the root folder, not in a deck folder; the caller chooses how a name
      // collision is handled.
      return await (await this.GetRootFolder()).CreateFileAsync(fileName, option);
    }

    /// <inheritdoc />
    public async Task<bool> RemoveFolder(string folderName)
    {
      IFolder rootFolder = await this.GetRootFolder();
      ExistenceCheckResult result = await rootFolder.CheckExistsAsync(folderName);
      // Returns false without deleting anything when nothing by that name exists, and true once
      // the folder is deleted.
      if (result == ExistenceCheckResult.NotFound)
      {
        return false;
      }

      var folder = await rootFolder.GetFolderAsync(folderName);
      await folder.DeleteAsync();
      return true;
    }

    /// <inheritdoc />
    public async Task<string> SaveSnapshot(SKData data, string snapshotId, string deckId)
    {
      var folder = await this.GetOrCreateFolder(deckId);
      // Example: snapshot id "s1" gives "s1-Image.jpg" in the deck's folder. The bare file name is
      // returned, not a path.
      var fileName = $"{snapshotId}-Image.jpg";
      // ReplaceExisting overwrites an earlier file of the same name, so saving again replaces the
      // stored image.
      var file = await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
      await SaveSnapshot(data, file);
      return fileName;
    }

    /// <inheritdoc />
    public async Task<string> SaveSnapshotWithAnnotations(SKData data, string snapshotId, string deckId)
    {
      var folder = await this.GetOrCreateFolder(deckId);
      var fileName = $"{snapshotId}-Annotation.jpg";
      var file = await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
      await SaveSnapshot(data, file);
      return fileName;
    }

    /// <inheritdoc />
    public async Task<string> SaveSnapshotWithoutAnnotations(SKData data, string snapshotId, string deckId)
    {
      var folder = await this.GetOrCreateFolder(deckId);
      var fileName = $"{snapshotId}-WithoutAnnotation.jpg";
      var file = await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
      await SaveSnapshot(data, file);
      return fileName;
    }

    /// <inheritdoc />
    public async Task<string> SaveThumbnailWithAnnotations(SKData data, string snapshotId, string deckId)
    {
      var folder = await this.GetOrCreateFolder(deckId);
      var fileName = $"{snapshotId}-Thumbnail.jpg";
      var file = await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
      // Unlike the other save methods, this one writes resized bytes rather than the bytes it was
      // given.
      await this.SaveThumbnail(data, file);
      return fileName;
    }

    private static async Task SaveSnapshot(SKData data, IFile file)
    {
      using var stream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite);
      // The whole SKData is copied into one byte array, then written in a single call from offset
      // zero.
      var imageToWrite = data.AsStream().ConvertToByteArray();
      await stream.WriteAsync(imageToWrite, 0, imageToWrite.Length);
    }

    private async Task SaveThumbnail(SKData data, IFile file)
    {
      using var stream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite);
      var dataToConvert = data.AsStream().ConvertToByteArray();
      // Asks the resizer for a 320 by 180 image from the full-size bytes.
      var thumbnailBytes = await this._imageResizer.ResizeImage(dataToConvert, 320, 180);
      await stream.WriteAsync(thumbnailBytes, 0, thumbnailBytes.Length);
    }

    /// <inheritdoc />
    public async Task<SKBitmap> GetImageFromSnapshotId(
      string snapshotId,
      string deckId,
      bool getWithDrawablesIfExists)
    {
      var folder = await this.GetOrCreateFolder(deckId);
      // With getWithDrawablesIfExists true, the -WithoutAnnotation file is read if present and
      // -Image otherwise; with false, -Image is always read. Example: true with only s1-Image.jpg
      // present reads s1-Image.jpg.
      var file = getWithDrawablesIfExists ?
          await folder.CheckExistsAsync($"{snapshotId}-WithoutAnnotation.jpg") == ExistenceCheckResult.FileExists ?
              await folder.GetFileAsync($"{snapshotId}-WithoutAnnotation.jpg") :
              await folder.GetFileAsync($"{snapshotId}-Image.jpg") :
          await folder.GetFileAsync($"{snapshotId}-Image.jpg");

      using Stream stream = await file.OpenAsync(PCLStorage.FileAccess.Read);
      using var managedStream = new SKManagedStream(stream);
      // Decode reads from the open file stream, so both streams must stay open until it returns;
      // the using declarations close them afterwards.
      return SKBitmap.Decode(managedStream);
    }

    /// <inheritdoc />
    public async Task DeleteSnapshotById(string snapshotId, string deckId)
    {
      // Each of the four files is checked and deleted separately, so a missing one is skipped and
      // the others are still removed.
      var folder = await this.GetOrCreateFolder(deckId);
      if (await folder.CheckExistsAsync($"{snapshotId}-WithoutAnnotation.jpg") == ExistenceCheckResult.FileExists)
      {
        var file = await folder.GetFileAsync($"{snapshotId}-WithoutAnnotation.jpg");
        await file.DeleteAsync();
      }

      if (await folder.CheckExistsAsync($"{snapshotId}-Annotation.jpg") == ExistenceCheckResult.FileExists)
      {
        var file = await folder.GetFileAsync($"{snapshotId}-Annotation.jpg");
        await file.DeleteAsync();
      }

      if (await folder.CheckExistsAsync($"{snapshotId}-Image.jpg") == ExistenceCheckResult.FileExists)
      {
        var file = await folder.GetFileAsync($"{snapshotId}-Image.jpg");
        await file.DeleteAsync();
      }

      if (await folder.CheckExistsAsync($"{snapshotId}-Thumbnail.jpg") == ExistenceCheckResult.FileExists)
      {
        var file = await folder.GetFileAsync($"{snapshotId}-Thumbnail.jpg");
        await file.DeleteAsync();
      }
    }

    /// <inheritdoc />
    public async Task DeleteRemarksSnapshotById(string snapshotId, string deckId)
    {
      // Removes only the -WithoutAnnotation and -Annotation files; the -Image and -Thumbnail files
      // stay.
      var folder = await this.GetOrCreateFolder(deckId);
      if (await folder.CheckExistsAsync($"{snapshotId}-WithoutAnnotation.jpg") == ExistenceCheckResult.FileExists)
      {
        var file = await folder.GetFileAsync($"{snapshotId}-WithoutAnnotation.jpg");
        await file.DeleteAsync();
      }

      if (await folder.CheckExistsAsync($"{snapshotId}-Annotation.jpg") == ExistenceCheckResult.FileExists)
      {
        var file = await folder.GetFileAsync($"{snapshotId}-Annotation.jpg");
        await file.DeleteAsync();
      }
    }

    /// <inheritdoc />
    public async Task<IFile> GetSnapshotWithAnnotations(
      string deckId,
      string snapshotId,
      bool tryToGetImageWithAnnotationsFirst)
    {
      IFile result = null;
      // When the flag is false, or the -Annotation file is missing or unreadable, the -Image file
      // is returned instead, or null if that is missing too.
      if (tryToGetImageWithAnnotationsFirst)
      {
        result = await this.GetFileInFolder(deckId, snapshotId + "-Annotation.jpg");
      }

      if (result != null)
      {
        return result;
      }

      result = await this.GetFileInFolder(deckId, snapshotId + "-Image.jpg");
      return result;
    }

    /// <inheritdoc />
    public async Task<IFile> GetSnapshotThumbnail(string deckId, string snapshotId)
    {
      // Null when either the deck folder or the thumbnail is missing, because GetFileInFolder maps
      // both cases to null.
      return await this.GetFileInFolder(deckId, snapshotId + "-Thumbnail.jpg");
    }

    /// <inheritdoc />
    public virtual Task<IFolder> GetRootFolder()
    {
      // Uses the local storage folder on the first call and the cached folder after that, wrapped
      // in an already completed task.
      this._rootFolder = this._rootFolder ?? FileSystem.Current.LocalStorage;
      return Task.FromResult(this._rootFolder);
    }
  }
}
