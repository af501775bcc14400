/*
 * Draws the star and heart outlines with SkiaSharp on a 128-pixel canvas and encodes each as a
 * base64 PNG string. Each picture is built on the first read of Star or Heart and kept in its
 * static field for later reads. Both paths use the same 128-unit square as the bitmap, so no
 * scaling is needed.
 */
using System;
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    /// <summary>
    /// The star and heart pictures for AssetDrawable, drawn once as opaque shapes on a transparent
    /// square and kept as base64 PNG.
    /// </summary>
    internal static class ShapeAssets
    {
        private const int Size = 128;
        private static string _star;
        private static string _heart;

        public static string Star => _star ?? (_star = Render(StarPath()));

        public static string Heart => _heart ?? (_heart = Render(HeartPath()));

        private static SKPath StarPath()
        {
            var path = new SKPath();
            for (var i = 0; i < 10; i++)
            {
                // Points alternate between the outer and the inner radius, starting at the top.
                var radius = i % 2 == 0 ? Size / 2f : Size / 5f;
                // The angle steps by 36 degrees, shifted a quarter turn so i = 0 points up: i = 0
                // gives (64, 0), and i = 1 gives an inner point near (79, 43).
                var angle = Math.PI * i / 5 - Math.PI / 2;
                var x = Size / 2f + (float)(radius * Math.Cos(angle));
                var y = Size / 2f + (float)(radius * Math.Sin(angle));
                if (i == 0)
                    path.MoveTo(x, y);
                else
                    path.LineTo(x, y);
            }
            path.Close();
            return path;
        }

        private static SKPath HeartPath()
        {
            var path = new SKPath();
            // The heart starts at its bottom tip, climbs the left lobe to the notch at (64, 32)
            // and descends the right lobe, a mirror of the left about x = 64.
            path.MoveTo(64, 120);
            path.CubicTo(20, 88, 0, 60, 4, 36);
            path.CubicTo(8, 10, 48, 0, 64, 32);
            path.CubicTo(80, 0, 120, 10, 124, 36);
            path.CubicTo(128, 60, 108, 88, 64, 120);
            path.Close();
            return path;
        }

        private static string Render(SKPath path)
        {
            // The caller's path is disposed here once the PNG has been encoded.
            using (path)
            using (var surface = SKSurface.Create(new SKImageInfo(Size, Size, SKColorType.Rgba8888, SKAlphaType.Premul)))
            using (var paint = new SKPaint { IsAntialias = true, Color = SKColors.Black })
            {
                surface.Canvas.Clear(SKColors.Transparent);
                surface.Canvas.DrawPath(path, paint);
                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return Convert.ToBase64String(data.ToArray());
                }
            }
        }
    }
}
