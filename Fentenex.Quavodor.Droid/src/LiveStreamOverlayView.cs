/*
 * A cancelable dialog fragment over the main activity for the live-stream overlay. It is not added
 * to the back stack. A tap on its content container dismisses it, and its checkbox is set from the
 * overlay setting when the view is created.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.ViewModels;

namespace Fentenex.Quavodor.Droid
{
    [MvxDialogFragmentPresentation(ActivityHostViewModelType = typeof(DroidMainViewModel), AddToBackStack = false, Cancelable = true)]
    [Register( "fentenex.quavodor.droid.LiveStreamOverlayView" )]
    public class LiveStreamOverlayView : BaseFragmentPopUpView<LiveStreamOverlayViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_livestreamoverlay_view;

        View content;
        View fragmentContent;

        public override void OnViewCreated( View view, Bundle savedInstanceState )
        {
            base.OnViewCreated( view, savedInstanceState );

            fragmentContent = view.FindViewById<View>( Resource.Id.livestreamoverlay_content_container );
            // Tapping anywhere in the content container closes the dialog.
            fragmentContent.Click += OnfragmentContentClick;

            content = Activity.FindViewById<View>( Resource.Id.mainContent );

            // The settings service comes from the MvvmCross IoC container, so it must be
            // registered before this view is created.
            var settingsService = Mvx.IoCProvider.Resolve<ISettingsService>();

            var cb = view.FindViewById<CheckBox>(Resource.Id.checkbox);

            // The checkbox is the inverse of the setting. It is checked when the overlay should
            // not be shown, and unchecked when it should.
            if (settingsService.ShouldShowLiveStreamOverlay)
            {
                cb.Checked = false;
            }
            else
            {
                cb.Checked = true;
            }
        }

        void OnfragmentContentClick(object sender, EventArgs e)
        {
            this.Dialog.Dismiss();
        }

    }
}
