/*
 * Scales the whole view by each pinch step that a ScaleGestureDetector reports, keeping the zoom
 * between 1 and the maximum; the nested listener forwards every step to ZoomBy.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// An image that the user can pinch to zoom, between its fitted size and the maximum zoom.
    /// </summary>
    public class TouchImageView : ImageView
    {
        private readonly ScaleGestureDetector _scaleDetector;
        private float _maxZoom = 3f;
        /// <summary>
        /// Current scale; 1 means not zoomed, and ZoomBy keeps it at 1 or more.
        /// </summary>
        private float _zoom = 1f;

        public TouchImageView(Context context) : this(context, null)
        {
        }

        public TouchImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _scaleDetector = new ScaleGestureDetector(context, new ScaleListener(this));
        }

        public void SetMaxZoom(float maxZoom)
        {
            _maxZoom = maxZoom;
        }

        public bool IsZoomed()
        {
            return _zoom != 1f;
        }

        /// <summary>
        /// Returns true without calling the base, so the view keeps every gesture it receives and
        /// only pinches change it.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            _scaleDetector.OnTouchEvent(e);
            return true;
        }

        private void ZoomBy(float factor)
        {
            // Factors multiply: zoom 2.5 with factor 1.5 gives 3.75, which is clamped to 3 under
            // the default maximum.
            _zoom = Math.Max(1f, Math.Min(_maxZoom, _zoom * factor));
            ScaleX = _zoom;
            ScaleY = _zoom;
        }

        private class ScaleListener : ScaleGestureDetector.SimpleOnScaleGestureListener
        {
            private readonly TouchImageView _view;

            public ScaleListener(TouchImageView view)
            {
                _view = view;
            }

            public override bool OnScale(ScaleGestureDetector detector)
            {
                _view.ZoomBy(detector.ScaleFactor);
                return true;
            }
        }
    }
}
