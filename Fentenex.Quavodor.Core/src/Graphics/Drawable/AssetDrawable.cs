/*
 * Draws a square bitmap, decoded from a base64 string and tinted with the selected colour, between
 * a starting point and a dragged corner. The constructor sets only TlPoint, so Draw does nothing
 * until UpdateCorner supplies BrPoint. Each Draw then takes the horizontal drag distance as the
 * side length and rewrites BrPoint.Y to match. Height is hidden to return Width, so this class's
 * own code sees a square.
 */
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    using System;
    using System.IO;
    using Fentenex.Quavodor.Core.Graphics.Utils;

    public class AssetDrawable : BaseDrawable
    {
        /// <summary>
        /// Holds the decoded asset bytes; rewound before every decode in Draw, since each decode
        /// reads to the end.
        /// </summary>
        private readonly Stream _fileStream;

        public AssetDrawable(string base64AssetString, float x, float y)
        {
            PaintColor = GlobalState.Instance.SelectedSKColor;
            TlPoint = new Point { X = x, Y = y };

            // Throws FormatException when the string is not valid base64.
            byte[] iconByteArray = Convert.FromBase64String(base64AssetString);
            _fileStream = new MemoryStream(iconByteArray);
        }

        public override void Draw(SKCanvas canvas, bool isTablet)
        {
            if (TlPoint == null || BrPoint == null)
            {
                return;
            }

            _fileStream.Seek(0, SeekOrigin.Begin);
            using (var managedStream = new SKManagedStream(_fileStream))
            {
                using (var bitmap = SKBitmap.Decode(managedStream))
                {
                    using (var paint = new SKPaint())
                    {
                        paint.IsAntialias = true;
                        paint.Color = PaintColor;
                        // The lighting filter multiplies the bitmap's colours by PaintColor and
                        // adds PaintColor, tinting the image toward the selected colour.
                        paint.ColorFilter = SKColorFilter.CreateLighting(PaintColor, PaintColor);

                        // The drag direction picks the side: a corner right of the press point
                        // extends to the right, otherwise to the left. The corner is then
                        // rewritten in the same call, so drawing changes BrPoint.
                        var x = BrPoint.X > TlPoint.X ? TlPoint.X + Width : TlPoint.X - Width;
                        // X ends where it was, since TlPoint.X plus or minus Width lands on
                        // BrPoint.X again; only Y really moves.
                        BrPoint.X = x;

                        // The same for Y, so the shape stays square.
                        var y = BrPoint.Y > TlPoint.Y ? TlPoint.Y + Height : TlPoint.Y - Height;
                        BrPoint.Y = y;


                        // Example: TlPoint (10, 10) and BrPoint (40, -5) give Width 30 and corner
                        // (40, -20). Standardized turns (10, 10, 40, -20) into (10, -20, 40, 10),
                        // so DrawBitmap gets a positive size.
                        var rect = new SKRect(
                            TlPoint.X,
                            TlPoint.Y,
                            x,
                            y);
                        canvas.DrawBitmap(bitmap, rect.Standardized, paint);
                    }
                }
            }
        }

        public void UpdateCorner(float x, float y)
        {
            BrPoint = new Point { X = x, Y = y };
        }

        /// <summary>
        /// Hides the base Height only for code typed as AssetDrawable. Through a BaseDrawable
        /// reference the base absolute Y distance is used, which matches only after Draw has
        /// rewritten BrPoint.Y.
        /// </summary>
        public new float Height => Width;

        public override string ToString()
        {
            return string.Format(string.Format($"[Heart] width: {Width}, height: {Height} "));
        }
    }
}
