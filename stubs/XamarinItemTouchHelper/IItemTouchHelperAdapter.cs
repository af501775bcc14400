// Stand-in for XamarinItemTouchHelper (not served here): the adapter side of drag and swipe.
namespace XamarinItemTouchHelper
{
    public interface IItemTouchHelperAdapter
    {
        // An item was dragged from one position to another; true when the adapter moved it.
        bool OnItemMove(int fromPosition, int toPosition);

        // The item at the position was swiped away.
        void OnItemDismiss(int position);
    }
}
