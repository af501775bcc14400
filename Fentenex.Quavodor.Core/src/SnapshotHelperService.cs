/*
 * Builds snapshot records and their image files for a deck. CreateSnapshot only fills a new
 * Snapshot object with fresh values. CreateThumbnail reads a stored image and writes a scaled JPEG
 * copy beside it. AddBlankSnapshot ties these together: it renders a white image, saves it through
 * the file service, makes the thumbnail, and only then inserts the record into the repository.
 */
using System;
using System.Threading.Tasks;
using PCLStorage;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.Utils.Extensions;
using SkiaSharp;
using FileAccess = PCLStorage.FileAccess;

namespace Fentenex.Quavodor.Core
{
    /// <summary>
    /// Service used as common helper for all snapshot related methods.
    /// </summary>
    public class SnapshotHelperService : ISnapshotHelperService
    {
        private readonly IImageResizer _imageResizer;
        private readonly IFileService _fileService;
        private readonly ISnapshotRepository _snapshotRepository;

        public SnapshotHelperService(IImageResizer imageResizer, IFileService fileService, ISnapshotRepository snapshotRepository)
        {
            _imageResizer = imageResizer;
            _fileService = fileService;
            _snapshotRepository = snapshotRepository;
        }

        /// <summary>
        /// Returns an unsaved Snapshot with a new GUID as its Id. The name is CB_ followed by the
        /// local year, month, day, hour and minute. These parts are not zero-padded, so
        /// single-digit values give a shorter name, and two snapshots made in the same minute share
        /// a name.
        /// </summary>
        public Snapshot CreateSnapshot(string deckId, int index)
        {
            var newSnapshotId = Guid.NewGuid();
            var now = DateTime.Now;

            return new Snapshot
            {
                Id = newSnapshotId.ToString(),
                DeckId = deckId,
                Name = $"CB_{now.Year}{now.Month}{now.Day}{now.Hour}{now.Minute}",
                Index = index,
            };
        }

        /// <summary>
        /// Reads the whole named file into memory, then writes a thumbnail named after the snapshot
        /// Id with a -Thumbnail.jpg suffix, replacing any earlier one. The original bytes are
        /// passed to the resizer with 320 and 180. FileName is set on the snapshot, but nothing is
        /// persisted here, so the caller must save the snapshot afterwards.
        /// </summary>
        public async Task CreateThumbnail(Snapshot snapshot, IFolder folder, string fileName)
        {
            IFile imageFile = await folder.GetFileAsync(fileName);
            using var imageStream = await imageFile.OpenAsync(FileAccess.Read);
            var imageByteArray = imageStream.ConvertToByteArray();
            snapshot.FileName = fileName;

            // create a file
            using (var thumbnailstream = await (await folder.CreateFileAsync($"{snapshot.Id}-Thumbnail.jpg", CreationCollisionOption.ReplaceExisting)).OpenAsync(FileAccess.ReadAndWrite))
            {
                // create a thumbnail version of the file/image
                var thumbnailBytes = await _imageResizer.ResizeImage(imageByteArray, 320, 180);

                // write data to it
                await thumbnailstream.WriteAsync(thumbnailBytes, 0, thumbnailBytes.Length);
            }
        }

        /// <summary>
        /// Renders a 1920 by 1080 white image, so Width and Height become 1920 and 1080. It stores
        /// the image as JPEG at quality 90 in the deck's folder, makes the thumbnail and inserts
        /// the record. The steps are ordered so that FileName is already set when the record is
        /// inserted.
        /// </summary>
        public async Task<Snapshot> AddBlankSnapshot(string deckId, int index)
        {
            var info = new SKImageInfo(1920, 1080, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using (SKSurface surface = SKSurface.Create(info))
            {
                SKCanvas canvas = surface.Canvas;

                // DrawColor fills the whole surface white. The auto-restore puts the canvas state
                // back once drawing ends.
                using (new SKAutoCanvasRestore(canvas, true))
                {
                    canvas.DrawColor(SKColors.White);
                }
                
                var folder = await _fileService.GetOrCreateFolder(deckId);

                var snapshot = CreateSnapshot(deckId, index);

                using SKImage image = surface.Snapshot();
                snapshot.Width = image.Width;
                snapshot.Height = image.Height;

                // encode the image as JPEG
                using SKData dataWithoutAnnotations = image.Encode(SKEncodedImageFormat.Jpeg, 90);

                // The same encoded data is saved twice, once as the snapshot and once as its copy
                // without annotations. The returned file name is what the thumbnail step opens.
                var filename = await _fileService.SaveSnapshot(dataWithoutAnnotations, snapshot.Id, snapshot.DeckId);

                await _fileService.SaveSnapshotWithoutAnnotations(dataWithoutAnnotations, snapshot.Id, snapshot.DeckId);
                await CreateThumbnail(snapshot, folder, filename);
                await _snapshotRepository.InsertAsync(snapshot);

                return snapshot;
            }
        }
    }
}
