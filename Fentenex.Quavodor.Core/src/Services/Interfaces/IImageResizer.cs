/*
 * Resizes image bytes to a given width and height asynchronously.
 */
using System.Threading.Tasks;

namespace Fentenex.Quavodor.Core.Services.Interfaces
{
    public interface IImageResizer
    {
        Task<byte[]> ResizeImage(byte[] imageData, float width, float height);
    }
}
