/*
 * Traces a pointer path with a half-transparent stroke in the colour selected when the marker was
 * created. Points are added through AddPoint, which creates the list on first use. Draw builds a
 * single path with one subpath per consecutive pair and paints it in one call. MoveBy ignores its
 * offsets, and IsTarget returns false.
 */
using System.Collections.Generic;
using SkiaSharp;
using Fentenex.Quavodor.Core.Graphics.Utils;

namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    /*
     * A shape that traces the mouse path with a semi-transparent pen of the register width and register color
     */
    public class MarkerDrawable : BaseDrawable
    {
        public float LineThickness { get; set; } = 1;

        /// <summary>
        /// This stays null until the first AddPoint call, and Draw checks for that.
        /// </summary>
        private List<Point> _points;

        public MarkerDrawable()
        {
            PaintColor = GlobalState.Instance.SelectedSKColor;
        }

        public MarkerDrawable(float x, float y, float lineThickness) : this()
        {
            LineThickness = lineThickness;
            AddPoint(x, y);
        }

        public override void Draw(SKCanvas canvas, bool isTablet)
        {
            if (_points == null || _points.Count < 2)
            {
                return;
            }

            using (var paint = new SKPaint())
            {
                paint.IsAntialias = true;
                // An alpha of 128 out of 255 makes the stroke roughly half opaque.
                paint.Color = PaintColor.WithAlpha(128);
                paint.IsStroke = true;
                paint.StrokeWidth = LineThickness * GlobalState.Instance.Scale;
                paint.StrokeJoin = SKStrokeJoin.Round;
                paint.StrokeCap = SKStrokeCap.Round;

                var start = _points[0];
                using (var path = new SKPath())
                {
                    // Each pair gets its own MoveTo/LineTo subpath, so n points give n-1 separate
                    // contours.
                    for (var i = 1; i < _points.Count; i++)
                    {
                        path.MoveTo(start.X * XScale, start.Y * YScale);
                        path.LineTo(_points[i].X * XScale, _points[i].Y * YScale);
                        start = _points[i];
                    }

                    // Close only affects the last contour.
                    path.Close();
                    // The whole trace is painted in a single draw call.
                    canvas.DrawPath(path, paint);
                }
            }
        }

        public override void MoveBy(float x, float y)
        {
        }

        public override bool IsTarget(float x, float y)
        {
            return false;
        }

        public void AddPoint(float x, float y)
        {
            if (_points == null)
            {
                _points = new List<Point>();
            }

            _points.Add(new Point {X = x, Y = y});
        }

        public override string ToString()
        {
            return string.Format($"[MarkerDrawable]");
        }
    }
}
