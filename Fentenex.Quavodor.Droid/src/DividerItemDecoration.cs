/*
 * RecyclerView decoration that draws one drawable as a divider between the items of a linear list.
 * GetItemOffsets reserves space for it: above each item in a vertical list, or to the left in a
 * horizontal one. OnDraw paints into that space for each visible child. Both methods use the same
 * position tests, so the dividers land in the gaps that were reserved. A list without a
 * LinearLayoutManager is treated as vertical.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Draws a drawable between the items of a linear list, across the list's orientation. The
    /// flags add one before the first item and after the last.
    /// </summary>
    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable _divider;
        private readonly bool _showFirstDivider;
        private readonly bool _showLastDivider;

        public DividerItemDecoration(Context context, int drawableResId) : this(context, drawableResId, false, false)
        {
        }

        public DividerItemDecoration(Context context, int drawableResId, bool showFirstDivider, bool showLastDivider)
        {
            // The drawable is loaded once and reused for every divider; its bounds are set again
            // before each draw.
            _divider = ContextCompat.GetDrawable(context, drawableResId);
            _showFirstDivider = showFirstDivider;
            _showLastDivider = showLastDivider;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            var position = parent.GetChildAdapterPosition(view);
            var vertical = IsVertical(parent);
            // Every item after the first gets a leading gap; position 0 gets one only when
            // _showFirstDivider is set. For example, three items with both flags off get gaps
            // above items 1 and 2, so two dividers are drawn.
            if (position > 0 || _showFirstDivider)
            {
                // The gap is the drawable's intrinsic size across the list's direction.
                if (vertical) outRect.Top = _divider.IntrinsicHeight; else outRect.Left = _divider.IntrinsicWidth;
            }
            // state.ItemCount counts all items, so the trailing gap goes only on the true last
            // item, not on the last visible one.
            if (_showLastDivider && position == state.ItemCount - 1)
            {
                if (vertical) outRect.Bottom = _divider.IntrinsicHeight; else outRect.Right = _divider.IntrinsicWidth;
            }
        }

        public override void OnDraw(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            var vertical = IsVertical(parent);
            for (int i = 0; i < parent.ChildCount; i++)
            {
                var child = parent.GetChildAt(i);
                var position = parent.GetChildAdapterPosition(child);
                if (position > 0 || _showFirstDivider)
                {
                    DrawBefore(c, child, vertical);
                }
                if (_showLastDivider && position == state.ItemCount - 1)
                {
                    DrawAfter(c, child, vertical);
                }
            }
        }

        /// <summary>
        /// Fills the gap just before the child. For example, in a vertical list with child top 100
        /// and divider height 2, the bounds span 98 to 100 across the child's width.
        /// </summary>
        private void DrawBefore(Canvas c, View child, bool vertical)
        {
            if (vertical)
                _divider.SetBounds(child.Left, child.Top - _divider.IntrinsicHeight, child.Right, child.Top);
            else
                _divider.SetBounds(child.Left - _divider.IntrinsicWidth, child.Top, child.Left, child.Bottom);
            _divider.Draw(c);
        }

        /// <summary>
        /// The mirror of DrawBefore: the divider starts at the child's bottom or right edge and
        /// extends outward by its intrinsic size.
        /// </summary>
        private void DrawAfter(Canvas c, View child, bool vertical)
        {
            if (vertical)
                _divider.SetBounds(child.Left, child.Bottom, child.Right, child.Bottom + _divider.IntrinsicHeight);
            else
                _divider.SetBounds(child.Right, child.Top, child.Right + _divider.IntrinsicWidth, child.Bottom);
            _divider.Draw(c);
        }

        private static bool IsVertical(RecyclerView parent)
        {
            // GridLayoutManager derives from LinearLayoutManager, so a grid's orientation is read
            // too; any other manager, or none, counts as vertical.
            return !(parent.GetLayoutManager() is LinearLayoutManager manager) || manager.Orientation == LinearLayoutManager.Vertical;
        }
    }
}
