/*
 * MvvmCross RecyclerView adapter for search results that switches between list and grid item
 * layouts and between normal and edit (multi-selection) modes. LayoutManagerType picks the layout
 * inflated in OnCreateViewHolder and the view type reported for each position. IsEditMode decides
 * in OnBindViewHolder which controls are visible and which areas accept taps. The host sets both
 * values and then calls NotifyDataSetChanged so rows are rebuilt or rebound.
 */
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using System;
using Fentenex.Quavodor.Core.Model;
using Android.Content;
using System.Collections.ObjectModel;
using System.Linq;

namespace Fentenex.Quavodor.Droid
{
    public class SearchAdapter : MvxRecyclerAdapter
    {
        Action updateCountAction;
        Action<int> itemClickAction;

        /// <summary>
        /// Read only while binding, so a change shows on screen only after the rows are rebound.
        /// </summary>
        public bool IsEditMode { get; set; }

        /// <summary>
        /// Copy of ItemsSource as snapshots, taken anew on each read so it follows every search.
        /// </summary>
        public ObservableCollection<Snapshot> SnapshotsTemp 
        {
            get 
            {
                // Cast throws if ItemsSource holds anything other than Snapshot instances.
                return new ObservableCollection<Snapshot>(ItemsSource.Cast<Snapshot>());
            }
        }


        public ELayoutManager LayoutManagerType { get; set; } = ELayoutManager.Linear;

        public SearchAdapter(IMvxAndroidBindingContext bindingContext, Action updateCountAction, Action<int> itemClickAction) : base(bindingContext)
        {
            this.itemClickAction = itemClickAction;
            this.updateCountAction = updateCountAction;
        }

        /// <summary>
        /// Every position reports the same type, and the layout resource id is used as that type.
        /// After a layout switch the new type differs, so RecyclerView does not reuse holders built
        /// from the other layout.
        /// </summary>
        public override int GetItemViewType(int position) 
        {
            if (LayoutManagerType == ELayoutManager.Linear)
            {
                return Resource.Layout.item_deck_snapshot_general_list;
            }
            else
            {
                return Resource.Layout.item_deck_snapshot_general_grid;
            }

        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            SnapshotSearchListViewHolder viewHolder = holder as SnapshotSearchListViewHolder;

            // Edit mode on a list row hides the next arrow but keeps its space, and shows the
            // checkbox padding. On a grid tile it makes the tile content clickable, and a tap
            // there toggles the checkbox in the holder.
            if (IsEditMode)  
            {
                if (LayoutManagerType == ELayoutManager.Linear)
                {
                    viewHolder.NextButton.Visibility = ViewStates.Invisible;
                    viewHolder.CheckboxPadding.Visibility = ViewStates.Visible;
                }
                else
                {                   
                    viewHolder.MultiSelectListViewItemContent.Clickable = true;
                }

                // The snapshot area stops taking taps in edit mode, so tapping a row selects it
                // instead of opening the snapshot.
                viewHolder.SnapshotClickContent.Clickable = false;        
                viewHolder.SelectButton.Visibility = ViewStates.Visible;

            }
            else
            {
                // Normal mode restores the arrow and name on list rows, hides the padding, and
                // turns off the grid tile's own click area.
                if (LayoutManagerType == ELayoutManager.Linear)
                {
                    viewHolder.NextButton.Visibility = ViewStates.Visible;
                    viewHolder.EditSnapshotName.Visibility = ViewStates.Visible;
                    viewHolder.CheckboxPadding.Visibility = ViewStates.Gone;
                }
                else
                {
                    viewHolder.MultiSelectListViewItemContent.Clickable = false;
                }
                viewHolder.SnapshotClickContent.Clickable = true;
                viewHolder.SelectButton.Visibility = ViewStates.Gone;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context built on the adapter's inflater holder, so
            // its bindings are separate from other rows.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            View view = null;

            if (LayoutManagerType == ELayoutManager.Linear)
            {
                view = bindingContext.BindingInflate(Resource.Layout.item_deck_snapshot_general_list, parent, false);
            }
            else
            {
                view = bindingContext.BindingInflate(Resource.Layout.item_deck_snapshot_general_grid, parent, false);
            } 

            // The edit click callback is passed as null, so taps on EditSnapshotName invoke
            // nothing.
            return new SnapshotSearchListViewHolder(view, bindingContext, updateCountAction, itemClickAction, null, LayoutManagerType);
        }


    }
}
