/*
 * Item decoration that spaces a grid evenly. It gives each cell a share of the spacing on the left
 * and right, so that every gap between neighbours adds up to the full spacing. With includeEdge,
 * the outer edges also get the full spacing.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace Fentenex.Quavodor.Droid
{
    public class SnapshotItemDecorationColumns : RecyclerView.ItemDecoration
    {
        private int mSizeGridSpacingPx;
        private int spanCount;
        private bool includeEdge;

        public SnapshotItemDecorationColumns(int gridSpacingPx, int spanCount, bool includeEdge)
        {
            mSizeGridSpacingPx = gridSpacingPx;
            this.spanCount = spanCount;
            this.includeEdge = includeEdge;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            int position = parent.GetChildAdapterPosition(view);
            // This assumes every item takes exactly one column.
            int column = position % spanCount;

            if (includeEdge)
            {
                // With spacing 12 and 3 columns, the left/right offsets are 12/4, 8/8 and 4/12.
                // Each inner gap is 4+8=12, and each edge is 12.
                outRect.Left = mSizeGridSpacingPx - column * mSizeGridSpacingPx / spanCount;
                outRect.Right = (column + 1) * mSizeGridSpacingPx / spanCount;

                // Only the first row gets a top offset; every row gets a bottom offset, so rows
                // are separated by the full spacing.
                if (position < spanCount)
                {
                    outRect.Top = mSizeGridSpacingPx;
                }
                outRect.Bottom = mSizeGridSpacingPx;
            }
            else
            {
                // With spacing 12 and 3 columns, the left/right offsets are 0/8, 4/4 and 8/0. The
                // inner gaps are 12 and the outer edges are 0.
                outRect.Left = column * mSizeGridSpacingPx / spanCount;
                outRect.Right = mSizeGridSpacingPx - (column + 1) * mSizeGridSpacingPx / spanCount;
                // Every row except the first gets spacing above it.
                if (position >= spanCount)
                {
                    outRect.Top = mSizeGridSpacingPx;
                }
            }
        }
    }
}
