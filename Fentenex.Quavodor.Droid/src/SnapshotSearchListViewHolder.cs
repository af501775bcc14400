/*
 * View holder for one search result, either a list row or a grid tile. It looks up the controls in
 * the inflated layout and wires clicks to the callbacks passed in by the adapter. List rows use
 * the next arrow, checkbox padding, name and sort views, while grid tiles use a content area whose
 * tap toggles the selection checkbox. Each checkbox change restyles a grid tile and calls the
 * update callback. A tap on the snapshot content reports the holder's current adapter position.
 */
using System;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Base;
using Fentenex.Quavodor.Core.Model;
using Android.Content;

namespace Fentenex.Quavodor.Droid
{
    public class SnapshotSearchListViewHolder : MvxRecyclerViewHolder
    {
        public Android.Widget.CheckBox SelectButton { get; set; }
        public Android.Widget.ImageView NextButton { get; set; }

        public Android.Views.ViewGroup SnapshotClickContent { get; set; }
        public Android.Views.ViewGroup MultiSelectListViewItemContent { get; set; }

        public Android.Views.View CheckboxPadding { get; set; }

        Action UpdateAction { get; set; }
        Action<int> ItemClickAction { get; set; }
        Action<int> EditClickAction { get; set; }

        public Android.Widget.TextView EditSnapshotName { get; set; }
        public Android.Widget.ImageView BtnDecItemSort { get; set; }

        /// <summary>
        /// layoutManagerType must match the layout that was inflated, since only that layout's
        /// views are looked up. The other layout's properties stay null.
        /// </summary>
        public SnapshotSearchListViewHolder(View itemView, IMvxAndroidBindingContext context, Action updateAction, Action<int> itemClickAction, Action<int> editClickAction, ELayoutManager layoutManagerType) : base(itemView, context)
        {                        
            
            SelectButton = itemView.FindViewById<CheckBox>(Resource.Id.selectButton);
            SnapshotClickContent = itemView.FindViewById<View>(Resource.Id.snapshotClickContent) as ViewGroup;
            
            if (layoutManagerType == ELayoutManager.Linear)
            {
                NextButton = itemView.FindViewById<ImageView>(Resource.Id.selectNextlButton);
                 CheckboxPadding = itemView.FindViewById<View>(Resource.Id.checkboxPadding);

                EditSnapshotName = itemView.FindViewById<TextView>(Resource.Id.EditSnapshotName);
                BtnDecItemSort = itemView.FindViewById<ImageView>(Resource.Id.BtnDecItemSort);
            }
            else
            {
            MultiSelectListViewItemContent = itemView.FindViewById<View>(Resource.Id.multiSelectListViewItemContent) as ViewGroup;

            // A tap anywhere on a grid tile toggles the checkbox. That raises CheckedChange, which
            // restyles the tile and updates the count.
            MultiSelectListViewItemContent.Click += (sender, e) =>
            {
                    SelectButton.Toggle();
                    
            };

            }

            
            UpdateAction = updateAction;
            ItemClickAction = itemClickAction;
            EditClickAction = editClickAction;

            // If updateAction is null the handler does nothing at all, so grid styling is skipped
            // as well.
            SelectButton.CheckedChange += (sender, args) =>
            {
                if (UpdateAction != null)
                {
                    // Selection styling applies to grid tiles only, the rows that have
                    // MultiSelectListViewItemContent; there a tap on the tile toggles the box.
                    if (layoutManagerType != ELayoutManager.Linear)
                    {
                    if (args.IsChecked)
                    {
                            // A checked tile gets the selected background and a visible checkbox.
                            // An unchecked tile returns to the normal background with the checkbox
                            // invisible.
                            this.MultiSelectListViewItemContent?.SetBackgroundResource(Resource.Color.list_item_background_selected);
                            this.SelectButton.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                            this.MultiSelectListViewItemContent?.SetBackgroundResource(Resource.Color.list_item_background);
                            this.SelectButton.Visibility = ViewStates.Invisible;
                        }
                    }

                    UpdateAction();
                }
            };

            
            // AdapterPosition is read when the tap happens, so the index reflects where the row
            // currently is, not where it was bound.
            SnapshotClickContent.Click += (sender, args) =>
            {
                ItemClickAction?.Invoke(AdapterPosition);
            };

            // Only list rows have an EditSnapshotName view, so the handler is attached only for
            // the linear layout.
            if (layoutManagerType == ELayoutManager.Linear)
            {
                EditSnapshotName.Click += (sender, args) =>
                {
                    EditClickAction?.Invoke(AdapterPosition);
                };
            }

            

        }

        public override void OnViewRecycled()
        {
            base.OnViewRecycled();           
        }

    }
}
