// Stand-in for SkiaSharp.Views.Android (not served here): SKCanvasView. Android would repaint it on
// the next frame; the stand-in paints when invalidated, on a surface of the view's size (nothing
// while the view has no size), handing it to OnPaintSurface and PaintSurface. The last painted
// picture is kept as the view's content.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace SkiaSharp.Views.Android
{
	public class SKCanvasView : View
	{
		public SKCanvasView (Context context) : base (context) { }
		public SKCanvasView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected SKCanvasView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

		public SKSize CanvasSize { get; private set; }
		// What the last paint drew.
		public SKImage Snapshot { get; private set; }

		public override void Invalidate ()
		{
			base.Invalidate ();
			if (Width <= 0 || Height <= 0)
				return;
			var info = new SKImageInfo (Width, Height);
			using (var surface = SKSurface.Create (info)) {
				CanvasSize = info.Size;
				OnPaintSurface (new SKPaintSurfaceEventArgs (surface, info));
				surface.Canvas.Flush ();
				Snapshot?.Dispose ();
				Snapshot = surface.Snapshot ();
			}
		}

		protected virtual void OnPaintSurface (SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke (this, e);
	}

	public class SKPaintSurfaceEventArgs : EventArgs
	{
		public SKPaintSurfaceEventArgs (SKSurface surface, SKImageInfo info)
		{
			Surface = surface;
			Info = info;
		}

		public SKSurface Surface { get; }
		public SKImageInfo Info { get; }
	}
}
