/*
 * Decodes the bytes, stretches them to exactly width by height without keeping the aspect ratio,
 * and returns JPEG bytes at quality 100; all of it runs before the Task is returned.
 */
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Fentenex.Quavodor.Core.Services.Interfaces;

namespace Fentenex.Quavodor.Droid.Services
{
    /// <summary>
    /// Scales an image to the given size and encodes it as JPEG.
    /// </summary>
    public class ImageResizer : IImageResizer
    {
        public Task<byte[]> ResizeImage(byte[] imageData, float width, float height)
        {
            // The float sizes are truncated, so 99.9 becomes 99.
            using (var originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length))
            using (var resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)width, (int)height, false))
            using (var stream = new MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                return Task.FromResult(stream.ToArray());
            }
        }
    }
}
