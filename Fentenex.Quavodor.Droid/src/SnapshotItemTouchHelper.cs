using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Lets the user drag snapshot cells into a new order (a long press starts the drag); cells
    /// cannot be swiped away, and the add-page cell does not move.
    /// </summary>
    public class SnapshotItemTouchHelper : ItemTouchHelper.Callback
    {
        private readonly SnapshotAdapter _adapter;

        public SnapshotItemTouchHelper(SnapshotAdapter adapter)
        {
            _adapter = adapter;
        }

        public override bool IsLongPressDragEnabled => true;

        public override bool IsItemViewSwipeEnabled => false;

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            var dragFlags = viewHolder is SnapshotListViewHolder
                ? ItemTouchHelper.Up | ItemTouchHelper.Down | ItemTouchHelper.Start | ItemTouchHelper.End
                : 0;
            return MakeMovementFlags(dragFlags, 0);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return target is SnapshotListViewHolder && _adapter.OnItemMove(viewHolder.AdapterPosition, target.AdapterPosition);
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }
    }
}
