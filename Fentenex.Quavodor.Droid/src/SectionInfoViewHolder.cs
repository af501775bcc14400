/*
 * Row holder that wires the row's add_button so a tap invokes the add callback with the row's
 * adapter position.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;

namespace Fentenex.Quavodor.Droid
{
    public class SectionInfoViewHolder : MvxRecyclerViewHolder
    {
        private Action<int> AddElementAction { get; set; }

        public TextView AddButton { get; set; }

        public SectionInfoViewHolder(View itemView, IMvxAndroidBindingContext context, Action<int> addElementAction) : base(itemView, context)
        {
            // The inflated layout must contain add_button, or the Click subscription below fails
            // on null.
            AddButton = itemView.FindViewById<TextView>(Resource.Id.add_button);
            this.AddElementAction = addElementAction;

            AddButton.Click += (sender, args) =>
            {
                if (AddElementAction != null)
                {
                    // The position is read at tap time, so it follows any moves made after the
                    // holder was created.
                    AddElementAction(AdapterPosition);
                }
            };
        }
    }
}
