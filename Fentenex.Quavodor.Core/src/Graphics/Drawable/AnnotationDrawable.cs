/*
 * Draws a numbered circular pin with an optional due-date badge, and handles hit tests, drag
 * bounds and moves for it. The stored TlPoint is the pin's centre in the coordinates of
 * ReferenceResolution. TopLeftPoint and BottomRightPoint scale that centre by XScale and YScale to
 * the current resolution and span a 40 * Scale square around it. Draw, IsTarget and IsOutOfBounds
 * all work on that scaled square. MoveBy first rebases TlPoint into current-resolution coordinates
 * when the resolution has changed, then applies the drag delta. Sizes read the shared
 * GlobalState.Instance.Scale on every access.
 */
using System;
using System.Linq;
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    using System.IO;
    using Fentenex.Quavodor.Core.Graphics.Utils;
    using Fentenex.Quavodor.Core.Utils.Extensions;

    public class AnnotationDrawable : BaseDrawable
    {
        /// <summary>
        /// Holds the decoded badge bytes; created once in the constructor and rewound before each
        /// decode in Draw.
        /// </summary>
        private readonly Stream _fileStream;

        public string Id { get; private set; }
        /// <summary>
        /// Number drawn in the pin: 0 draws no text, and values of 10 or more are laid out one
        /// digit at a time.
        /// </summary>
        public int AnnotationNumber { get; set; }
        public bool HasDueDate { get; set; }
        /// <summary>
        /// Gives PaintColor as text through ToArgbColorString, the counterpart of the argbColor
        /// string the constructor reads with ToSKColor.
        /// </summary>
        public string AnnotationColor => PaintColor.ToArgbColorString();
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Recomputed on each access, so it follows changes in resolution and Scale. Example:
        /// TlPoint (100, 50) with XScale 2, YScale 1 and Scale 1 gives (180, 30).
        /// </summary>
        public Point TopLeftPoint => new Point { X = TlPoint.X * XScale - 20 * GlobalState.Instance.Scale, Y = TlPoint.Y * YScale - 20 * GlobalState.Instance.Scale };
        /// <summary>
        /// Always 40 * Scale right of and below TopLeftPoint, so the drawn discs and the hit box
        /// are square; the example above gives (220, 70).
        /// </summary>
        public Point BottomRightPoint => new Point { X = TopLeftPoint.X + (20 * GlobalState.Instance.Scale) * 2, Y = TopLeftPoint.Y + (20 * GlobalState.Instance.Scale) * 2 };

        /// <summary>
        /// x and y are the pin centre in a space of referenceWidth by referenceHeight; a null
        /// argbColor falls back to the globally selected colour.
        /// </summary>
        public AnnotationDrawable(string id, float x, float y, float referenceWidth, float referenceHeight, string argbColor = null)
        {
            Id = id;

            if (argbColor == null)
            {
                PaintColor = GlobalState.Instance.SelectedSKColor;
            }
            else
            {
                PaintColor = argbColor.ToSKColor();
            }

            TlPoint = new Point { X = x, Y = y };
            // No drawing or hit test in this class reads BrPoint; it keeps the base Width and
            // Height, and so ToString, at 40 * Scale.
            BrPoint = new Point { X = x + (20 * GlobalState.Instance.Scale) * 2, Y = y + (20 * GlobalState.Instance.Scale) * 2 };

            // Fixes the coordinate space of x and y; XScale and YScale divide the current
            // resolution by this size.
            ReferenceResolution = new SKSize(referenceWidth, referenceHeight);

            // Decoded once per instance; Draw decodes a fresh bitmap from the resulting stream
            // each time the due-date badge is shown.
            byte[] iconByteArray = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACgAAAAoCAYAAACM/rhtAAAACXBIWXMAAAsTAAALEwEAmpwYAAAAIGNIUk0AAHolAACAgwAA+f8AAIDpAAB1MAAA6mAAADqYAAAXb5JfxUYAAAM1SURBVHja7Jg7TBRhEMd/u3IHiAER8W2IjxiMhSZUdkgCFhQYSy0kwdhIqVbGaGGhsbDwETSRTi1s7LQTEjpjNGpnZYwRnyfC8WZshuTLl/n2dk+5EMIkm9mb+Wb3v9/Nf2Z2IxFhOUvMMpcVCbAVuA+0ZYjpAAaAHZUAeAw4rTqtnAXOAEcqAbBJdU2GmC1e7JICLKqezBAzpXo8682qSviPA7uc3xHQruftwHlgIcUm7NbzHmA94Na298CzYLSIWMceEbkntoypLkh6mVBdDPgvB3AEAd4OXGhIRG7o+VUReZwC3F0Rea7nl0TknbHmRwhgKAfXBex/gBFgQv+aNDn1FXiha4eBuSypFmfMzW5gH3ASaAb6UgC8AHzRmG7goLEmWBGiQC8+B3RZ6/ViP4FGYCYFSdbo8VvLTNFYM66ETA1wLZBPuGnkMTGNJMWIPkBqgHeAE3pRH+gCMAvkjBSZVZ3z7POae3m9pgtsFigALVlyrQ5oUDCfPF9eO8N34+/apmBGPXu91r/PHkkiYGdiwwjQe1Dp/1ZE8t7Rpr4ewzciIk8Me7/G7PXsDSLyTUTGQ2WmVCcRJYIr06pnDN+C7uBM4K+f8nwlc7mcXhwnxEZejrl2KyZOe7OkHfRlztP+eqvszHs7SeB35mEh54xK/ujUbPiqtUT59kbV272HrtVNkqyFehDoreBkX3AeItMOftRW5UoLcA24DrzyfFeAX8BNz96pbbFfy5Nbsm5ppymrzLwOjGIiIh2Gb0hEHhr2Xo3ZYPhGk8pMXAaJ6pz8sfpuVcIw4E9JtQHWr5zXzvnATBh6v5gLlI7Fljjm2SdLFepSJGkBHgRKxkXglOfbH4hpVT2gw66bEvVG50kNsAY4ZOQN+jLVZORn3ojZqPqAByZWDNPlsviN4WtVX5fhGxaRR4a9T2M2e/b4X1kcBbpLaPfjQE3LOXXPH93+O4ujBPBkfOCoXBZHzviEwTz3a4E1ORMY0YoBFkdZSSLOJNzp+Ra/Ehw2HrDJaW2uLJLmqL6GusNFdfI8ZSdnh4i8lMrJ0xBJooRPwFu11m1a4mbxQYePQpZxa/UT8CrASsnfAQDhWsQ6sTHJ9gAAAABJRU5ErkJggg==");
            _fileStream = new MemoryStream(iconByteArray);
        }

        public override void Draw(SKCanvas canvas, bool isTablet)
        {
            if (TopLeftPoint == null || BottomRightPoint == null)
            {
                return;
            }

            // This fixed alpha replaces whatever alpha Select or Deselect put on PaintColor, so
            // the pin and badge disc look the same in both states.
            byte alpha = 200;

            // Discs are painted back to front: gray reaching 3 * Scale beyond the pin, white
            // reaching 2 * Scale, then the pin. This leaves a 1 * Scale gray edge around a 2 *
            // Scale white ring; with Scale 1 the discs span 46 and 44 units.
            using (var grayPaint = new SKPaint())
            {
                grayPaint.IsAntialias = true;
                grayPaint.Color = SKColors.Gray;

                var grayDiameter = 3f * GlobalState.Instance.Scale;

                var grayPr = new SKRect(TopLeftPoint.X - grayDiameter, TopLeftPoint.Y - grayDiameter, BottomRightPoint.X + grayDiameter, BottomRightPoint.Y + grayDiameter);
                canvas.DrawOval(grayPr, grayPaint);
            }

            using (var whitePaint = new SKPaint())
            {
                whitePaint.IsAntialias = true;
                whitePaint.Color = SKColors.White;

                var whiteDiameter = 2f * GlobalState.Instance.Scale;

                var whitePr = new SKRect(TopLeftPoint.X - whiteDiameter, TopLeftPoint.Y - whiteDiameter, BottomRightPoint.X + whiteDiameter, BottomRightPoint.Y + whiteDiameter);
                canvas.DrawOval(whitePr, whitePaint);
            }

            using (SKPaint pinPaint = new SKPaint())
            {
                pinPaint.IsAntialias = true;
                pinPaint.Color = PaintColor.WithAlpha(alpha);

                var pr = new SKRect(TopLeftPoint.X, TopLeftPoint.Y, BottomRightPoint.X, BottomRightPoint.Y);
                canvas.DrawOval(pr, pinPaint);
            }

            // Text in white
            using (var textPaint = new SKPaint())
            {
                textPaint.IsAntialias = true;
                textPaint.Color = SKColors.White;
                textPaint.TextSize = 20 * GlobalState.Instance.Scale;
                textPaint.TextAlign = SKTextAlign.Center;

                // The baseline sits 26 * Scale below TopLeftPoint and the text centre 19 * Scale
                // to its right, against a pin centre at 20 * Scale.
                var yAxis = 26f * GlobalState.Instance.Scale;

                // Negative numbers also take this branch and are drawn as one centred string; 0
                // draws an empty string, so an unnumbered pin shows no text.
                if (AnnotationNumber < 10)
                {
                    var xAxis = 19f * GlobalState.Instance.Scale;
                    canvas.DrawPositionedText(AnnotationNumber == 0 ? string.Empty : AnnotationNumber.ToString(), new SKPoint[] { new SKPoint(TopLeftPoint.X + xAxis, TopLeftPoint.Y + yAxis) }, textPaint);
                }
                else
                {
                    // One position per digit, 10 * Scale apart and centred on 19 * Scale, so two
                    // digits sit at 14 and 24 * Scale.
                    var digits = AnnotationNumber.ToString();
                    // Three digits land at 9, 19 and 29 * Scale.
                    canvas.DrawPositionedText(digits, digits.Select((_, i) => new SKPoint(TopLeftPoint.X + (19 + 10 * (i - (digits.Length - 1) / 2f)) * GlobalState.Instance.Scale, TopLeftPoint.Y + yAxis)).ToArray(), textPaint);
                }
            }

            // due date
            if (HasDueDate)
            {
                // The badge disc spans 24 to 54 * Scale past TopLeftPoint, 30 * Scale across, so
                // it overlaps the pin's lower right and reaches 14 * Scale beyond it.
                using (var notePaint = new SKPaint())
                {
                    notePaint.IsAntialias = true;
                    notePaint.Color = PaintColor.WithAlpha(alpha);

                    var noteBackgroundPr = new SKRect(TopLeftPoint.X + 24 * GlobalState.Instance.Scale, TopLeftPoint.Y + 24f * GlobalState.Instance.Scale, BottomRightPoint.X + 14 * GlobalState.Instance.Scale, BottomRightPoint.Y + 14f * GlobalState.Instance.Scale);
                    canvas.DrawOval(noteBackgroundPr, notePaint);

                    // Write note
                    _fileStream.Seek(0, SeekOrigin.Begin);
                    // The rewind just before this matters: a previous decode left the stream at
                    // its end, and decoding from there would have no bytes to read.
                    using (var managedStream = new SKManagedStream(_fileStream))
                    {
                        using (var bitmap = SKBitmap.Decode(managedStream))
                        {
                            using (var paint = new SKPaint())
                            {
                                paint.IsAntialias = true;
                                paint.Color = SKColors.White;

                                // The icon fills 29 to 50 * Scale past TopLeftPoint, a 21 * Scale
                                // square inside the 30 * Scale disc.
                                var noteRec = new SKRect(
                                    TopLeftPoint.X + 29 * GlobalState.Instance.Scale,
                                    TopLeftPoint.Y + 29 * GlobalState.Instance.Scale,
                                    BottomRightPoint.X + 10 * GlobalState.Instance.Scale,
                                    BottomRightPoint.Y + 10 * GlobalState.Instance.Scale);
                                canvas.DrawBitmap(bitmap, noteRec, paint);
                            }
                        }
                    }
                }
            }
        }

        public override void MoveBy(float x, float y)
        {
            // Only the integer parts of the widths are compared. When they differ, TlPoint becomes
            // its scaled centre in current coordinates before ReferenceResolution is replaced. The
            // order matters because TopLeftPoint still has to read the old ReferenceResolution.
            // Example: reference width 1000, current 2000, TlPoint.X 100 becomes 200.
            if ((int)ReferenceResolution.Width != (int)GlobalState.Instance.CurrentResolution.Width)
            {
                TlPoint.X = TopLeftPoint.X + (20 * GlobalState.Instance.Scale);
                TlPoint.Y = TopLeftPoint.Y + (20 * GlobalState.Instance.Scale);
                // From here XScale and YScale return 1, so the delta below is applied in
                // current-resolution units.
                ReferenceResolution = GlobalState.Instance.CurrentResolution;
            }

            TlPoint.X += x;
            TlPoint.Y += y;
            // BrPoint is rebuilt from TlPoint rather than shifted, which keeps the base Width and
            // Height at 40 * Scale even after Scale changes.
            BrPoint.X = TlPoint.X + (2 * (20 * GlobalState.Instance.Scale));
            BrPoint.Y = TlPoint.Y + (2 * (20 * GlobalState.Instance.Scale));
        }

        /// <summary>
        /// Reports the base Width and Height from TlPoint and BrPoint, not the scaled pin square.
        /// </summary>
        public override string ToString()
        {
            return string.Format(string.Format($"[Annotation] width: {Width}, height: {Height} "));
        }

        public override bool IsTarget(float x, float y)
        {
            if (TopLeftPoint == null || BottomRightPoint == null)
            {
                return false;
            }

            // The tests use the scaled square with strict comparisons, so points on its edge miss.
            // The first three cases cover flipped corners; with a positive Scale the last one
            // applies.
            if (BottomRightPoint.X > TopLeftPoint.X && BottomRightPoint.Y < TopLeftPoint.Y)
            {
                return x > TopLeftPoint.X && x < BottomRightPoint.X && y > BottomRightPoint.Y && y < TopLeftPoint.Y;
            }

            if (BottomRightPoint.X < TopLeftPoint.X && BottomRightPoint.Y < TopLeftPoint.Y)
            {
                return x > BottomRightPoint.X && x < TopLeftPoint.X && y > BottomRightPoint.Y && y < TopLeftPoint.Y;
            }

            if (BottomRightPoint.X < TopLeftPoint.X && BottomRightPoint.Y > TopLeftPoint.Y)
            {
                return x > BottomRightPoint.X && x < TopLeftPoint.X && y > TopLeftPoint.Y && y < BottomRightPoint.Y;
            }

            return BottomRightPoint.X > TopLeftPoint.X && BottomRightPoint.Y > TopLeftPoint.Y && (x > TopLeftPoint.X && x < BottomRightPoint.X && y > TopLeftPoint.Y && y < BottomRightPoint.Y);
        }

        public override bool IsOutOfBounds(float x, float y, float lastX, float lastY, SKSize size)
        {
            if (TopLeftPoint == null || BottomRightPoint == null)
            {
                return false;
            }

            // dx and dy are the pointer's move since the last event, and the scaled square is
            // tested as if already moved. Example: left 5 with dx -10 gives -5, so the move is out
            // of bounds; an edge landing exactly on 0 or on the size still counts as inside.
            var dx = x - lastX;
            var dy = y - lastY;

            var left = TopLeftPoint.X + dx;
            var top = TopLeftPoint.Y + dy;
            var right = BottomRightPoint.X + dx;
            var bottom = BottomRightPoint.Y + dy;

            if (left < 0 || top < 0 || right > size.Width || bottom > size.Height)
            {
                return true;
            }

            return false;
        }
    }
}
