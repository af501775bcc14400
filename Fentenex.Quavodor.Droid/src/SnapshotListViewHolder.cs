/*
 * Holds one snapshot cell, whose tap behaviour depends on EditMode, which the adapter sets.
 * Outside edit mode a tap passes the cell's current adapter position to the click callback. In
 * edit mode a tap toggles the checkbox and then calls the update callback. A checkbox change swaps
 * the cell background between the selected and plain drawables.
 */
using System;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Android.Widget;
using Android.Runtime;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Fentenex.Quavodor.Core.Model;
using Square.Picasso;
using Android.Support.V4.Widget;

namespace Fentenex.Quavodor.Droid
{
    public class SnapshotListViewHolder : MvxRecyclerViewHolder
    {
        private Action UpdateAction { get; set; }
        private Action<int> ItemClickAction { get; set; }
        private Action<int> EditClickAction { get; set; }

        public CheckBox SelectButton { get; set; }
        public ImageView NextButton { get; set; }
        public ViewGroup SnapshotClickContent { get; set; }
        public View CheckboxPadding { get; set; }
        public TextView EditSnapshotName { get; set; }
        public ImageView BtnDecItemSort { get; set; }

        /// <summary>
        /// Whether is showsonly editing mode
        /// </summary>
        public bool EditMode { get; set; }

        public override void OnViewRecycled()
        {
            base.OnViewRecycled();
        }

        public SnapshotListViewHolder(View itemView, IMvxAndroidBindingContext context, Action updateAction, Action<int> itemClickAction, Action<int> editClickAction) : base(itemView, context)
        {
            SelectButton = itemView.FindViewById<CheckBox>(Resource.Id.cb_checkbox);
            SnapshotClickContent = itemView.FindViewById<ViewGroup>(Resource.Id.cl_snapshot);

            this.UpdateAction = updateAction;
            this.ItemClickAction = itemClickAction;
            this.EditClickAction = editClickAction;

            // The background swaps only when an update callback was supplied. The checkbox raises
            // this for direct taps and for the Toggle call below.
            SelectButton.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) =>
            {
                if(UpdateAction != null)
                {
                    if (args.IsChecked)
                    {
                        SnapshotClickContent.SetBackgroundResource(Resource.Drawable.bordered_box_shadow_gradient_bg_selected);
                    }
                    else
                    {
                        SnapshotClickContent.SetBackgroundResource(Resource.Drawable.bordered_box_shadow_gradient_bg);
                    }
                }
            };

            SnapshotClickContent.Click += (object sender, EventArgs args) =>
            {
                // AdapterPosition is read at tap time, so the index reflects any moves made after
                // the holder was bound.
                if (!this.EditMode)
                {
                    ItemClickAction?.Invoke(this.AdapterPosition);
                }
                else
                {
                    // Toggling first fires CheckedChange, updating the background. The update
                    // callback then runs with the new checked state already in place.
                    SelectButton.Toggle();
                    UpdateAction();
                }
            };
        }
    }
}
