/*
 * Records a freehand stroke as an ordered list of points and draws it as a chain of straight,
 * round-capped segments between neighbouring points. Points arrive through the constructor and
 * AddPoint, and Draw reads them; nothing is drawn until there are at least two. Coordinates are
 * multiplied by XScale and YScale, and the stroke width is multiplied by the global scale. MoveBy
 * ignores its offsets and IsTarget returns false. A private routine samples quadratic curves over
 * point triples into a separate list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentenex.Quavodor.Core.Graphics.Utils;
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    public class LineDrawable : BaseDrawable
    {
        /// <summary>
        /// This is in unscaled units, so a thickness of 3 at a global scale of 2 gives a 6-unit
        /// stroke.
        /// </summary>
        public float LineThickness { get; set; } = 1;

        private List<Point> _points = new List<Point>();
        private List<Point> _smoothPoints = new List<Point>();

        public LineDrawable()
        {
            // SKColor is a struct, so the colour selected at creation is copied and later
            // selection changes do not recolour this line.
            PaintColor = GlobalState.Instance.SelectedSKColor;
        }

        /// <summary>
        /// This stores the first point of the stroke, and a second point is needed before Draw
        /// shows anything.
        /// </summary>
        public LineDrawable(float x, float y, float lineThickness) : this()
        {
            LineThickness = lineThickness;
            AddPoint(x, y);
        }

        public override void Draw(SKCanvas canvas, bool isTablet)
        {
            var points = _points;

            // Zero or one point gives no segment to draw.
            if (points.Count < 2)
            {
                return;
            }

            using (var paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Color = PaintColor;
                // Round caps cover the joints where consecutive segments meet.
                paint.StrokeCap = SKStrokeCap.Round;
                paint.StrokeWidth = LineThickness * GlobalState.Instance.Scale;

                using (var path = new SKPath())
                {
                    var previous = points[0];
                    // Each point is joined to the one before it, so 4 points give 3 DrawLine
                    // calls.
                    for (var i = 1; i < points.Count; i++)
                    {
                        canvas.DrawLine(previous.X * XScale, previous.Y * YScale, points[i].X * XScale,
                            points[i].Y * YScale, paint);
                        previous = points[i];
                    }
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

        public override void Select()
        {
            base.Select();
        }

        public override void Deselect()
        {
            base.Deselect();
        }

        /// <summary>
        /// Points are appended in order with no check for duplicates.
        /// </summary>
        public void AddPoint(float x, float y)
        {
            _points.Add(new Point {X = x, Y = y});
        }

        private void CalculateSmoothLinePoints()
        {
            // This needs at least four points.
            if (_points.Count <= 3)
            {
                return;
            }

            // Each triple p0, p1, p2 is sampled as a quadratic Bézier from p0 to p2 with p1 as the
            // control point; the midpoints are used only to measure length.
            for (var i = 2; i < _points.Count; i++)
            {
                var p0 = _points[i - 2];
                var p1 = _points[i - 1];
                var p2 = _points[i];

                var startPoint = new Point {X = (p1.X + p0.X) / 2.0f, Y = (p1.Y + p0.Y) / 2.0f};
                var endPoint = new Point {X = (p2.X + p1.X) / 2.0f, Y = (p2.Y + p1.Y) / 2.0f};
                var resolution = 2.0f;

                var len = Math.Sqrt((startPoint.X - endPoint.X) * (startPoint.X - endPoint.X) +
                                    (startPoint.Y - endPoint.Y) * (startPoint.Y - endPoint.Y));
                // The midpoint distance is divided by 2, floored, and clamped to 32..128, so a
                // distance of 100 gives 50 steps, 10 gives 32, and 400 gives 128.
                var steps = (float) Math.Min(128, Math.Max(Math.Floor(len / resolution), 32));

                var t = 0.0f;
                var stepSize = 1.0f / steps;
                // t takes the values 0 up to (steps-1)/steps, so t = 1 itself is not sampled.
                for (var step = 0; step < steps; step++)
                {
                    var x = (1 - t) * ((1 - t) * p0.X + t * p1.X) + t * ((1 - t) * p1.X + t * p2.X);
                    var y = (1 - t) * ((1 - t) * p0.Y + t * p1.Y) + t * ((1 - t) * p1.Y + t * p2.Y);
                    var point = new Point {X = x, Y = y};
                    _smoothPoints.Add(point);

                    t += stepSize;
                }
            }

            // Only the last two raw points are kept.
            _points.RemoveRange(0, _points.Count - 2);
        }

        public override string ToString()
        {
            return string.Format($"[LineDrawable]");
        }
    }
}
