/*
 * Adapter that builds a SectionInfoViewHolder for each row and hands it the add callback. Each
 * row's add button can then report its own position to the owner.
 */
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;

namespace Fentenex.Quavodor.Droid
{
    public class SectionInfoAdapter : MvxRecyclerAdapter
    {
        private Action<int> addElementAction;

        public SectionInfoAdapter(IMvxAndroidBindingContext bindingContext, Action<int> addElementAction) : base(bindingContext)
        {
            this.addElementAction = addElementAction;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Setup
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // Each holder gets its own binding context, which shares the adapter's layout
            // inflater.
            return new SectionInfoViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext, addElementAction);
        }
    }
}
