/*
 * A RecyclerView that sets the column count of its GridLayoutManager from its own measured width.
 * The width of one column comes from the columnWidth XML attribute and defaults to 8dp. After each
 * measure it reports the new count to SpanCountChange, if one is set.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace Fentenex.Quavodor.Droid
{
    public class RecyclerViewAutoFit : MvxRecyclerView
    {

        private Action<int> _spanCountChange;

        private int _columnWidth;

        public Action<int> SpanCountChange
        {
            get => _spanCountChange;
            set => _spanCountChange = value;
        }
        public RecyclerViewAutoFit(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            TypedArray a = context.ObtainStyledAttributes(attrs,
            Resource.Styleable.RecyclerViewAutoFit, 0, 0);
            // GetDimension returns pixels as a float, and the cast truncates them.
            _columnWidth = (int)a.GetDimension(
                    Resource.Styleable.RecyclerViewAutoFit_columnWidth,
            DroidUtils.DpToPx(context, 8));
            // The TypedArray is returned to the system once the value has been read.
            a.Recycle();
        }

        public RecyclerViewAutoFit(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            TypedArray a = context.ObtainStyledAttributes(attrs,
                    Resource.Styleable.RecyclerViewAutoFit, 0, 0);
            _columnWidth = (int)a.GetDimension(
                    Resource.Styleable.RecyclerViewAutoFit_columnWidth,
            DroidUtils.DpToPx(context, 8));
            a.Recycle();
        }

        protected override void OnMeasure(int widthSpec, int heightSpec)
        {
            base.OnMeasure(widthSpec, heightSpec);
            if (GetLayoutManager() is GridLayoutManager manager)
            {
                // For example, a width of 1080px with 300px columns gives 3. A width of 200px
                // gives 0, which Max raises to 1.
                var spanCount = Math.Max(1, MeasuredWidth / _columnWidth);
                manager.SpanCount = spanCount;
                // The callback fires on every measure pass, even when the count has not changed.
                if (this._spanCountChange != null)
                {
                    this._spanCountChange(spanCount);
                }
            }
        }
    }
}
