/*
 * Declares the live-stream gallery fragment shown in the main content frame and added to the back
 * stack; it names its layout and otherwise hands stop and view creation straight to
 * BaseFragmentView.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Droid;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Full fragment in the main content frame, added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.content_frame, true)]
    [Register( "fentenex.quavodor.droid.LiveStreamGalleryView" )]
    public class LiveStreamGalleryView : BaseFragmentView<LiveStreamGalleryViewModel>
    {
        /// <summary>
        /// Each BaseFragmentView subclass names its own layout resource here, as DecksListView does
        /// for the deck list.
        /// </summary>
        protected override int LayoutId => Resource.Layout.fragment_livestreamgallery_view;

        public override void OnStop()
        {
            base.OnStop();
        }

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            return base.OnCreateView( inflater, container, savedInstanceState );
        }
    }
}
