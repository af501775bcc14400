using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Android;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The annotation canvas of EditSnapshotView. It hands painting and touches to its Controller,
    /// the EditSnapshotViewModel's SkiaView (bound in fragment_editsnapshot), which draws the
    /// snapshot and its drawables.
    /// </summary>
    public class NativeSkiaView : SKCanvasView, ISkiaViewDelegate
    {
        private ISkiaViewController _controller;
        private SKSize _canvasSize;

        public NativeSkiaView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Drawables size their strokes and notes by the screen density.
            GlobalState.Instance.Scale = context.Resources.DisplayMetrics.Density;
        }

        /// <summary>
        /// Told the size the view should take to show the whole snapshot.
        /// </summary>
        public Action<SKSize> UpdateDesiredSize { get; set; }

        public ISkiaViewController Controller
        {
            get => _controller;
            set
            {
                _controller = value;
                if (_controller != null)
                {
                    _controller.UpdateScaling = UpdateScaling;
                }
                Invalidate();
            }
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            // Drawables scale from the resolution they were made at to the current one.
            _canvasSize = e.Info.Size;
            GlobalState.Instance.CurrentResolution = _canvasSize;
            e.Surface.Canvas.Clear();
            Controller?.SendDraw(this, e.Surface.Canvas);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    Controller?.SendDown(this, e.GetX(), e.GetY(), ReferenceSize());
                    break;
                case MotionEventActions.Move:
                    Controller?.SendMove(this, e.GetX(), e.GetY());
                    break;
                case MotionEventActions.Up:
                    Controller?.SendUp(this, e.GetX(), e.GetY());
                    break;
            }
            return true;
        }

        public SKSize BitMapSize() => _canvasSize;

        public SKSize ReferenceSize() => _canvasSize;

        public void Redraw() => Invalidate();

        /// <summary>
        /// The snapshot at its own resolution, with or without its notes: what the view shows,
        /// scaled up, as shapes are kept in the view's units.
        /// </summary>
        public SKImage TakeSnapshot(bool includeAnnotations)
        {
            var size = new SKSize(Controller.Snapshot.Width, Controller.Snapshot.Height);
            using (var surface = SKSurface.Create(new SKImageInfo((int)size.Width, (int)size.Height)))
            {
                surface.Canvas.Clear(SKColors.White);
                surface.Canvas.Scale(size.Width / _canvasSize.Width, size.Height / _canvasSize.Height);
                Controller.DrawBeforeSnapshot(this, surface.Canvas, includeAnnotations);
                return surface.Snapshot();
            }
        }

        /// <summary>
        /// Fits the snapshot into the space the view sits in, keeping its aspect ratio.
        /// </summary>
        private SKSize UpdateScaling()
        {
            var area = (View)Parent;
            var snapshot = Controller.Snapshot;
            var scale = Math.Min(area.Width / snapshot.Width, area.Height / snapshot.Height);
            var size = new SKSize(snapshot.Width * scale, snapshot.Height * scale);
            UpdateDesiredSize?.Invoke(size);
            return size;
        }
    }
}
