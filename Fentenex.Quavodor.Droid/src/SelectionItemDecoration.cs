/*
 * Paints one drawable behind the RecyclerView item whose adapter position equals SelectedIndex, on
 * each redraw of the list; Gravity and GravityPadding choose the drawable's bounds.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Marks the item at SelectedIndex with a drawable: over the whole item, or as a square at its
    /// right end inset by GravityPadding.
    /// </summary>
    public class SelectionItemDecoration : RecyclerView.ItemDecoration
    {
        /// <summary>
        /// Loaded once and shared by every draw; its bounds are set again before each Draw.
        /// </summary>
        private readonly Drawable _selection;

        public SelectionItemDecoration(Context context, int drawableResId)
        {
            _selection = ContextCompat.GetDrawable(context, drawableResId);
        }

        /// <summary>
        /// The default -1 is not a valid adapter position, and setting this does not redraw the
        /// list, so a change shows on the next redraw.
        /// </summary>
        public int SelectedIndex { get; set; } = -1;

        public SelectionGravity Gravity { get; set; } = SelectionGravity.Center;

        public int GravityPadding { get; set; }

        public override void OnDraw(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            // Only attached children are checked, so a selected item scrolled out of view draws
            // nothing.
            for (int i = 0; i < parent.ChildCount; i++)
            {
                var child = parent.GetChildAt(i);
                if (parent.GetChildAdapterPosition(child) != SelectedIndex)
                {
                    continue;
                }
                if (Gravity == SelectionGravity.Right)
                {
                    // Example: a height of 100 with padding 10 gives size 80, an 80 by 80 square
                    // set 10 in from the right, top and bottom.
                    var size = child.Height - 2 * GravityPadding;
                    _selection.SetBounds(child.Right - GravityPadding - size, child.Top + GravityPadding, child.Right - GravityPadding, child.Bottom - GravityPadding);
                }
                else
                {
                    _selection.SetBounds(child.Left, child.Top, child.Right, child.Bottom);
                }
                _selection.Draw(c);
            }
        }
    }
}
