/*
 * A gesture listener that runs optional callbacks for a double tap and for a tap release. The base
 * implementation still decides the return values.
 */
using System;
using Android.Views;

namespace Fentenex.Quavodor.Droid
{
    public class GestureListener : GestureDetector.SimpleOnGestureListener
    {
        private Action _doubleClickAction;
        private Action _singleClickAction;

        public GestureListener( Action doubleClick, Action singleClick = null)
        {
            _doubleClickAction = doubleClick;
            _singleClickAction = singleClick;
        }

        public override bool OnDoubleTap( MotionEvent e )
        {
            _doubleClickAction?.Invoke();
            return base.OnDoubleTap( e );
        }

        public override bool OnDoubleTapEvent( MotionEvent e )
        {
            return base.OnDoubleTapEvent( e );
        }

        public override bool OnSingleTapUp( MotionEvent e )
        {
            // This fires on the release of any tap, so the first tap of a double tap also runs the
            // single-tap action.
            _singleClickAction?.Invoke();
            return base.OnSingleTapUp( e );
        }
    }
}
