/*
 * Holds the corners, paint colour and reference resolution that drawables share. It gives default
 * sizing, selection, moving, hit tests and bounds checks over the rectangle the two corners span,
 * in any orientation. XScale and YScale compare GlobalState's current resolution with
 * ReferenceResolution, so subclasses can map stored points to the current canvas. Selection is
 * shown only through the alpha of PaintColor.
 */
using System;
using BelroNex.Plugin.Device;
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    using MvvmCross;
    using Fentenex.Quavodor.Core.Graphics.Utils;

    public abstract class BaseDrawable : IDrawable
    {
        /// <summary>
        /// Select and Deselect change only its alpha.
        /// </summary>
        protected SKColor PaintColor;
        /// <summary>
        /// Mutable and shared by reference; either corner may be null before a shape is placed,
        /// which Width, Height, IsTarget and IsOutOfBounds check for.
        /// </summary>
        public Point TlPoint;
        public Point BrPoint;
        public SKSize ReferenceResolution;

        private IDevice _device;

        /// <summary>
        /// Resolved from the MvvmCross IoC container on first access and cached afterwards.
        /// </summary>
        public IDevice Device => _device ?? (_device = Mvx.IoCProvider.Resolve<IDevice>());

        public float XScale
        {
            get
            {
                // Widths under 1 truncate to 0 and count as unset, so the result is 1 instead of a
                // division by zero. Example: current 1536 and reference 768 give 2.
                if ((int)GlobalState.Instance.CurrentResolution.Width == 0 || (int)ReferenceResolution.Width == 0)
                {
                    return 1;
                }

                return (GlobalState.Instance.CurrentResolution.Width / ReferenceResolution.Width);
            }
        }

        public float YScale
        {
            get
            {
                if ((int)GlobalState.Instance.CurrentResolution.Height == 0 || (int)ReferenceResolution.Height == 0)
                {
                    return 1;
                }

                return (GlobalState.Instance.CurrentResolution.Height / ReferenceResolution.Height);
            }
        }

        /// <summary>
        /// 0 until both corners exist; absolute, so corners on either side give the same size.
        /// </summary>
        public float Width => TlPoint == null || BrPoint == null ? 0 : Math.Abs(TlPoint.X - BrPoint.X);

        public float Height => TlPoint == null || BrPoint == null ? 0 : Math.Abs(TlPoint.Y - BrPoint.Y);

        public abstract void Draw(SKCanvas canvas, bool isTablet);

        public virtual void Select()
        {
            // 128 draws a selected shape half transparent; Deselect restores full opacity and
            // discards any alpha the colour had before.
            PaintColor = PaintColor.WithAlpha(128);
        }

        public virtual void Deselect()
        {
            PaintColor = PaintColor.WithAlpha(255);
        }

        public virtual void MoveBy(float x, float y)
        {
            // Mutates the existing Point objects, so both corners must be set, and any other
            // holder of those references sees the move.
            TlPoint.X += x;
            TlPoint.Y += y;

            BrPoint.X += x;
            BrPoint.Y += y;
        }

        public virtual bool IsTarget(float x, float y)
        {
            if (TlPoint == null || BrPoint == null)
            {
                return false;
            }

            // The four cases cover the corner orientations, all with strict comparisons, so points
            // on an edge and rectangles of zero width or height never hit.
            if (BrPoint.X > TlPoint.X && BrPoint.Y < TlPoint.Y)
            {
                return x > TlPoint.X && x < BrPoint.X && y > BrPoint.Y && y < TlPoint.Y;
            }

            if (BrPoint.X < TlPoint.X && BrPoint.Y < TlPoint.Y)
            {
                return x > BrPoint.X && x < TlPoint.X && y > BrPoint.Y && y < TlPoint.Y;
            }

            if (BrPoint.X < TlPoint.X && BrPoint.Y > TlPoint.Y)
            {
                return x > BrPoint.X && x < TlPoint.X && y > TlPoint.Y && y < BrPoint.Y;
            }

            return BrPoint.X > TlPoint.X && BrPoint.Y > TlPoint.Y && (x > TlPoint.X && x < BrPoint.X && y > TlPoint.Y && y < BrPoint.Y);
        }

        public virtual bool IsOutOfBounds(float x, float y, float lastX, float lastY, SKSize size)
        {
            if (TlPoint == null || BrPoint == null)
            {
                return false;
            }

            // dx and dy are the pointer's move since the last event; the rectangle is tested as if
            // already moved, and touching 0 or the size exactly is allowed.
            var dx = x - lastX;
            var dy = y - lastY;

            var left = TlPoint.X + dx;
            var top = TlPoint.Y + dy;
            var right = BrPoint.X + dx;
            var bottom = BrPoint.Y + dy;

            if (left < 0 || top < 0 || right > size.Width || bottom > size.Height)
            {
                return true;
            }

            return false;
        }
    }
}
