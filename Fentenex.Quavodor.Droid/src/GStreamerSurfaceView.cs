using Android.Content;
using Android.Util;
using Android.Views;
using Fentenex.Quavodor.Core.Services.Interfaces;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The surface the GStreamer player renders into (fragment_livestream's surfView). Pinch,
    /// pan and fling gestures go to the ZoomListener, which is the stream service.
    /// </summary>
    public class GStreamerSurfaceView : SurfaceView
    {
        /// <summary>
        /// Seconds a fling runs; its distance is the fling velocity over that time.
        /// </summary>
        private const double FlingDuration = 0.3;

        private readonly ScaleGestureDetector _scaleDetector;
        private readonly GestureDetector _gestureDetector;

        public IZoomListener ZoomListener { get; set; }

        public GStreamerSurfaceView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _scaleDetector = new ScaleGestureDetector(context, new ScaleListener(this));
            _gestureDetector = new GestureDetector(context, new PanListener(this));
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            _scaleDetector.OnTouchEvent(e);
            if (!_scaleDetector.IsInProgress)
            {
                _gestureDetector.OnTouchEvent(e);
            }
            // The base keeps taps working as clicks.
            return base.OnTouchEvent(e);
        }

        private class ScaleListener : ScaleGestureDetector.SimpleOnScaleGestureListener
        {
            private readonly GStreamerSurfaceView _view;

            public ScaleListener(GStreamerSurfaceView view)
            {
                _view = view;
            }

            public override bool OnScale(ScaleGestureDetector detector)
            {
                _view.ZoomListener?.Zoom(detector.ScaleFactor);
                return true;
            }
        }

        private class PanListener : GestureDetector.SimpleOnGestureListener
        {
            private readonly GStreamerSurfaceView _view;

            public PanListener(GStreamerSurfaceView view)
            {
                _view = view;
            }

            public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                // The distances run from the new point back to the old one.
                _view.ZoomListener?.Pan(-distanceX, -distanceY);
                return true;
            }

            public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                _view.ZoomListener?.Fling(velocityX * (float)FlingDuration, velocityY * (float)FlingDuration, FlingDuration);
                return true;
            }
        }
    }
}
