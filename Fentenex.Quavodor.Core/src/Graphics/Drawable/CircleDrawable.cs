/*
 * Draws a filled oval in the selected colour inside the rectangle between the starting point
 * TlPoint and a corner set by UpdateCorner. Until the first UpdateCorner call BrPoint is null and
 * Draw draws nothing.
 */
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    using Fentenex.Quavodor.Core.Graphics.Utils;

    public class CircleDrawable : BaseDrawable
    {
        public CircleDrawable(float x, float y)
        {
            PaintColor = GlobalState.Instance.SelectedSKColor;
            TlPoint = new Point { X = x, Y = y };
        }

        public override void Draw(SKCanvas canvas, bool isTablet)
        {
            if (TlPoint == null || BrPoint == null)
            {
                return;
            }

            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Color = PaintColor;

                var rect = new SKRect(TlPoint.X, TlPoint.Y, BrPoint.X, BrPoint.Y);
                canvas.DrawOval(rect, paint);
            }
        }

        public void UpdateCorner(float x, float y)
        {
            // Replaces BrPoint with a new Point rather than changing the old one, so references to
            // the previous corner keep their values.
            BrPoint = new Point { X = x, Y = y };
        }

        public override string ToString()
        {
            return string.Format(string.Format($"[Circle] width: {Width}, height: {Height} "));
        }
    }
}
