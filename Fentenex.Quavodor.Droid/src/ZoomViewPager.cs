/*
 * Lets swipes change pages only while the current page's image is not zoomed, and reports single
 * taps through SingleClickAction. CanScroll finds the current page by a tag equal to CurrentItem.
 * It then asks that page's TouchImageView whether it is zoomed. Every intercepted touch also feeds
 * a gesture detector.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Droid.Support.V4;
using Android.Widget;
using Android.Views;
using Square.Picasso;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Fentenex.Quavodor.Core.Model;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Android.Graphics.Drawables.Shapes;
using MvvmCross.Binding.Bindings;

namespace Fentenex.Quavodor.Droid
{
    public class ZoomViewPager : MvxViewPager
    {
        private GestureDetector _gestureDetector;

        public Action SingleClickAction { get; set; }

        public ZoomViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The listener's single-tap callback forwards to OnSingleClick; both constructors set
            // it up identically.
            this._gestureDetector = new GestureDetector(base.Context, new GestureListener(null, () => this.OnSingleClick()));
        }

        public ZoomViewPager(Context context, IAttributeSet attrs, MvxBindablePagerAdapter adapter) : base(context, attrs, adapter)
        {
            this._gestureDetector = new GestureDetector(base.Context, new GestureListener(null, () => this.OnSingleClick()));
        }

        protected override bool CanScroll(View v, bool checkV, int dx, int x, int y)
        {
            // Pages must be tagged with their position as a Java object, or no page is found here.
            var viewWithTag = (this.FindViewWithTag((Java.Lang.Object)this.CurrentItem) as ViewGroup);
            if (viewWithTag != null && viewWithTag.ChildCount > 0)
            {
                var zoomImageView = viewWithTag.GetChildAt(0).FindViewById<TouchImageView>(Resource.Id.imageView);
                // Returning true tells ViewPager the child can scroll, so a zoomed image keeps the
                // drag for panning. False lets the pager take the swipe and turn the page.
                if (!zoomImageView.IsZoomed())
                    return false;
                else
                    return true;
            }
            // With no tagged page found, swipes always change pages.
            return false;
        }

        void OnSingleClick()
        {
            this.SingleClickAction?.Invoke();
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // The detector only observes the event; its result is ignored, so the base class alone
            // decides whether to intercept.
            _gestureDetector.OnTouchEvent(ev);

            return base.OnInterceptTouchEvent(ev);
        }
    }
}
