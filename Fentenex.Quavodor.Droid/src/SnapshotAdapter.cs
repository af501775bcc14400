using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Fentenex.Quavodor.Core.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using XamarinItemTouchHelper;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Reorder and swipe gestures act on a local copy of the items, and the owner is told through
    /// the callbacks; a swipe also removes the item from the bound source.
    /// </summary>
    public class SnapshotAdapter : MvxRecyclerAdapter, IItemTouchHelperAdapter
    {
        private Action updateCountAction;
        private Action editOrderAction;
        private Action<int> itemClickAction;
        private Action<int> editClickAction;
        private ObservableCollection<Snapshot> snapshotsList;

        public ELayoutManager LayoutManagerType { get; set; } = ELayoutManager.Linear;

        public bool IsEditMode { get; set; }

        public ObservableCollection<Snapshot> SnapshotsTemp
        {
            // The copy is rebuilt from ItemsSource whenever its count differs from ItemCount.
            // Edits that keep the count, such as moves, survive until the source size changes; a
            // rebuild drops them.
            get
            {
                if (snapshotsList == null || snapshotsList.Count() != ItemCount)
                {
                    snapshotsList = new ObservableCollection<Snapshot>(ItemsSource.Cast<Snapshot>());
                }
                return snapshotsList;
            }
        }

        public SnapshotAdapter(IMvxAndroidBindingContext bindingContext, Action updateCountAction, Action<int> itemClickAction, Action<int> editClickAction, Action editOrderAction) : base(bindingContext)
        {
            this.itemClickAction = itemClickAction;
            this.editClickAction = editClickAction;
            this.editOrderAction = editOrderAction;
            this.updateCountAction = updateCountAction;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            if (holder is SnapshotListViewHolder sh)
            {
                // Holders are recycled, so edit state and the select button's visibility are reset
                // on every bind, not only on creation.
                sh.EditMode = IsEditMode;
                if (IsEditMode)
                {
                    sh.SelectButton.Visibility = ViewStates.Visible;
                }
                else
                {
                    sh.SelectButton.Visibility = ViewStates.Gone;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Setup
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            View itemView = bindingContext.BindingInflate(viewType, parent, false);
            // Only the cell_list layout gets the snapshot holder with its callbacks; any other
            // view type gets a plain binding holder.
            if (viewType == Resource.Layout.cell_list)
            {
                return new SnapshotListViewHolder(itemView, bindingContext, updateCountAction, itemClickAction, editClickAction);
            }
            return new MvxRecyclerViewHolder(itemView, bindingContext);
        }

        public bool OnItemMove(int fromPosition, int toPosition)
        {
            // Move the copy first so the notified positions match the data the view will read
            // next.
            SnapshotsTemp.Move(fromPosition, toPosition);
            this.NotifyItemMoved(fromPosition, toPosition);
            editOrderAction?.Invoke();
            return true;
        }

        public void OnItemDismiss(int position)
        {
            // Removes by element, so if the same snapshot object appears twice the first
            // occurrence goes, not necessarily the one at this position. The bound source loses it
            // too, so ItemCount follows the copy, which keeps its moves, and the binding notifies
            // the list.
            var snapshot = SnapshotsTemp.ElementAt(position);
            SnapshotsTemp.Remove(snapshot);
            ((System.Collections.IList)ItemsSource).Remove(snapshot);
        }
    }
}
