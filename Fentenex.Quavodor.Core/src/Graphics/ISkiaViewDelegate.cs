/*
 * View side of the Skia pairing: reports sizes, redraws, and renders snapshot images with or
 * without annotations.
 */
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Graphics
{
    public interface ISkiaViewDelegate
    {
        SKSize BitMapSize();

        void Redraw();

        SKImage TakeSnapshot(bool includeAnnotations);

        SKSize ReferenceSize();
    }
}
