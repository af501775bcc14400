/*
 * Draws a rectangle between a top-left point fixed at construction and a bottom-right point set by
 * UpdateCorner. Draw does nothing until both points exist.
 */
using SkiaSharp;
using Fentenex.Quavodor.Core.Graphics.Utils;

namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    /*
     * A rectangle shape drawn with the mouse
     */
    public class RectangleDrawable : BaseDrawable
    {
        public RectangleDrawable(float x, float y)
        {
            PaintColor = GlobalState.Instance.SelectedSKColor;
            TlPoint = new Point {X = x, Y = y};
        }

        public override void Draw(SKCanvas canvas, bool isTablet)
        {
            if (TlPoint == null || BrPoint == null)
            {
                return;
            }

            using (var paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Color = PaintColor;
                // The stored coordinates are used as-is, with no XScale or YScale applied.
                var rect = new SKRect(TlPoint.X, TlPoint.Y, BrPoint.X, BrPoint.Y);

                // The paint keeps SKPaint's default fill style, so the rectangle is drawn filled.
                canvas.DrawRect(rect, paint);
            }
        }

        public void UpdateCorner(float x, float y)
        {
            // Each call replaces the opposite corner.
            BrPoint = new Point {X = x, Y = y};
        }

        public override string ToString()
        {
            return string.Format($"[Rectangle] width: {Width}, height: {Height} ");
        }
    }
}
