/*
 * RecyclerView item decoration for the grid layout. Every item gets a 10-pixel inset on all four
 * sides, and the line_divider drawable is drawn as a horizontal line under each child and a
 * vertical line past its right edge, both placed at the inset distance from the child.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using static Android.Support.V7.Widget.RecyclerView;

namespace Fentenex.Quavodor.Droid
{
    public class GridDividerDecoration: RecyclerView.ItemDecoration
    {
        Drawable mDivider;
        int mInsets;
        public GridDividerDecoration(Context context) 
        {
            mDivider = ContextCompat.GetDrawable(context, Resource.Drawable.line_divider);
            // The inset is in pixels. It serves both as the item offset on each side and as the
            // gap between a child's edge and its divider line.
            mInsets = 10;
        }

        public override void OnDraw(Android.Graphics.Canvas c, RecyclerView parent, State state)
        {
            base.OnDraw(c, parent, state);
            drawVertical(c,parent);
            drawHorizontal(c,parent);
        }

        /// <summary>
        /// Despite its name, this draws a horizontal line below each child. It spans the child's
        /// width plus margins and inset on both sides.
        /// </summary>
        public void drawVertical(Canvas c, RecyclerView parent)
        {
            if(parent.ChildCount == 0)
            {
                return;
            }
            int childCount = parent.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                View child = parent.GetChildAt(i);

                RecyclerView.LayoutParams lp = (LayoutParams)child.LayoutParameters;
                // Example: a child with Left 100, Right 300, Bottom 400, zero margins and a
                // divider 2 pixels high gets bounds (90, 410, 310, 412).
                int left = child.Left - lp.LeftMargin - mInsets;
                int right = child.Right + lp.RightMargin + mInsets;
                int top = child.Bottom + lp.BottomMargin + mInsets;
                int bottom = top + mDivider.IntrinsicHeight;

                mDivider.SetBounds(left, top, right, bottom);
                mDivider.Draw(c);
            }
        }
        /// <summary>
        /// Despite its name, this draws a vertical line to the right of each child. It spans the
        /// child's height plus margins and inset above and below.
        /// </summary>
        public void drawHorizontal(Canvas c, RecyclerView parent)
        {
            int childCount = parent.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                View child = parent.GetChildAt(i);

                RecyclerView.LayoutParams lp = (LayoutParams)child.LayoutParameters;
                // Example: a child with Right 300, Top 100, Bottom 400, zero margins and a divider
                // 2 pixels wide gets bounds (310, 90, 312, 410).
                int left = child.Right + lp.RightMargin + mInsets;
                int right = left + mDivider.IntrinsicWidth;
                int top = child.Top - lp.TopMargin - mInsets;
                int bottom = child.Bottom + lp.BottomMargin + mInsets;

                mDivider.SetBounds(left, top, right, bottom);
                mDivider.Draw(c);
            }
        }

        /// <summary>
        /// Ten pixels on each side puts two neighbouring items 20 pixels apart. A divider drawn 10
        /// pixels from a child edge therefore lies in the middle of that gap.
        /// </summary>
        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
        {
            outRect.Set(mInsets, mInsets, mInsets, mInsets);
        }
    }
}
