/*
 * Shows a deck's snapshots one per page in a swipeable pager and keeps the pager's page and the
 * view model's SelectedSnapshot in step in both directions. Views are looked up and wired in
 * OnViewCreated, which runs before OnStart, so the handlers attached in OnStart always find their
 * fields set; OnStop detaches the same handlers in matching pairs. A single tap on the pager
 * toggles the action bar, the ShowAllAnnotations property picks the page layout, and the share
 * menu sends each choice to a view model command, with gallery saving held until storage
 * permission is given.
 */
using System.ComponentModel;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.Services;
using Fentenex.Quavodor.Core.ViewModels;
using Android.Support.V4.View;
using Android.Content;
using Android.Util;
using MvvmCross.Platforms.Android;
using MvvmCross.Binding;
using System;
using Fentenex.Quavodor.Core.Model;
using Android.Views.InputMethods;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Full-screen pager for a deck's slides; a single tap hides or shows the action bar, and the
    /// share menu exports the snapshot.
    /// </summary>
    [MvxFragmentPresentation(
    typeof(DroidMainViewModel),
    Resource.Id.content_frame,
    true)]
    [Register("fentenex.quavodor.droid.SnapshotView")]
    public class SnapshotView : BaseFragmentView<SnapshotViewModel>
    {
        /// <summary>
        /// Reset to false every time the view is created, so the first single tap on a new view
        /// hides the action bar.
        /// </summary>
        private bool fullScreenMode;

        ZoomViewPager zoomViewPager;

        protected override int LayoutId => Resource.Layout.fragment_snapshot;

        ImageButton backBtn;
        ImageButton editBtn;
        ImageButton shareDeckBtn;
        View actionBar;
        /// <summary>
        /// Created once per view in OnViewCreated, so the MenuItemClick handler attached in OnStart
        /// belongs to the popup of the current view.
        /// </summary>
        PopupMenu sharePopup;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            fullScreenMode = false;
            zoomViewPager = view.FindViewById<ZoomViewPager>(Resource.Id.snapshots_zoomviewpager);
            // Opens on the slide the view model marks as visible; passing false skips the scroll
            // animation.
            zoomViewPager.SetCurrentItem(ViewModel.VisibleSnapshotIndex, false);

            backBtn = view.FindViewById<ImageButton>(Resource.Id.btn_back);
            editBtn = view.FindViewById<ImageButton>(Resource.Id.btn_edit);
            shareDeckBtn = view.FindViewById<ImageButton>(Resource.Id.btn_share);
            actionBar = view.FindViewById<View>(Resource.Id.action_bar);

            // The pager reports single taps here to toggle full-screen mode.
            this.zoomViewPager.SingleClickAction = this.OnZoomViewPagerSingleClickAction;
            // Called here and again when ShowAllAnnotations changes, so the first layout and every
            // later one are chosen by the same rule.
            this.UpdateZoomViewPagerItemTemplate();

            sharePopup = new SharePopupMenu(Activity, shareDeckBtn, true, true);
        }


        public override void OnStart()
        {
            base.OnStart();

            // Listening starts only after the pager has been placed on its first page, so the
            // SetCurrentItem call in OnViewCreated raises no command from this handler.
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
            backBtn.Click += this.OnbackBtnClick;
            editBtn.Click += this.OnEditBtnClick;
            shareDeckBtn.Click += this.OnshareDeckBtnClick;
            sharePopup.MenuItemClick += this.MenuItemClick;
            zoomViewPager.PageSelected += this.OnZoomViewPagerPageSelected;
        }

        public override void OnStop()
        {
            base.OnStop();

            ViewModel.PropertyChanged -= this.OnViewModelPropertyChanged;
            backBtn.Click -= this.OnbackBtnClick;
            editBtn.Click -= this.OnEditBtnClick;
            shareDeckBtn.Click -= this.OnshareDeckBtnClick;
            sharePopup.MenuItemClick -= this.MenuItemClick;
            zoomViewPager.PageSelected -= this.OnZoomViewPagerPageSelected;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // The two checks are separate ifs on exact property names, so one event can match at
            // most one of them and any other property is ignored.
            if (e.PropertyName.Equals(nameof(SnapshotViewModel.SelectedSnapshot)))
            {
                // Only moves the pager when the selection changed somewhere else, so a swipe that
                // already set the page does not jump it again.
                var snapshotIndex = CurrentViewModel.Snapshots.FindIndex(c => c.Id == CurrentViewModel.SelectedSnapshot.Id);
                // Example: after a swipe to the third page, PageChangedCommand makes the third
                // snapshot selected, FindIndex returns 2, CurrentItem is already 2, and
                // SetCurrentItem is skipped.
                if (snapshotIndex != zoomViewPager.CurrentItem)
                    zoomViewPager.SetCurrentItem(snapshotIndex, false);
            }

            if (e.PropertyName.Equals(nameof(SnapshotViewModel.ShowAllAnnotations)))
            {
                this.UpdateZoomViewPagerItemTemplate();
            }
        }

        private void UpdateZoomViewPagerItemTemplate()
        {
            // Annotations are switched by changing the item layout, not by redrawing the images.
            if (CurrentViewModel.ShowAllAnnotations)
            {
                zoomViewPager.ItemTemplateId = Resource.Layout.pdfpagecell_with_annotations;
            }
            else
            {
                zoomViewPager.ItemTemplateId = Resource.Layout.pdfpagecell_without_annotations;
            }
        }
       
        private void OnbackBtnClick(object sender, EventArgs e)
        {
            Activity.OnBackPressed();
        }

        void OnEditBtnClick(object sender, EventArgs e)
        {
            // Edit acts on SelectedSnapshot, which follows the page shown because each page change
            // runs PageChangedCommand.
            ViewModel.EditSnapshotCommand.Execute(ViewModel.SelectedSnapshot);
        }

        // A swipe makes the page shown the one that Edit and Share act on.
        void OnZoomViewPagerPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // e.Position is the zero-based index of the page now shown.
            ViewModel.PageChangedCommand.Execute(e.Position);
        }

        void OnZoomViewPagerSingleClickAction()
        {
            // fullScreenMode always tracks whether the action bar is hidden.
            if (fullScreenMode)
            {
                actionBar.Visibility = ViewStates.Visible;
                fullScreenMode = false;
            }
            else
            {
                actionBar.Visibility = ViewStates.Gone;
                fullScreenMode = true;
            }
        }

        void OnshareDeckBtnClick(object sender, EventArgs e)
        {
            sharePopup.Show();
        }

        private void MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // The menu item id is cast straight to EShareType; an id that matches no case does
            // nothing.
            switch ((EShareType)e.Item.ItemId)
            {
                case EShareType.SaveToGalleryWithRemarks:
                    // The command runs in the callback given to GetStoragePermissionAsync, so
                    // gallery saving waits for storage permission, while both PDF options below
                    // run at once.
                    this.GetStoragePermissionAsync(() => ViewModel.ShareSnapshotMultiSelectionWithRemarksAsImageCommand.Execute());
                    break;
                case EShareType.SaveToGalleryWithoutRemarks:
                    
                    this.GetStoragePermissionAsync(() => ViewModel.ShareSnapshotMultiSelectionWithoutRemarksAsImageCommand.Execute());
                    break;
                case EShareType.SharePdfWithRemarks:
                    ViewModel.ShareSnapshotMultiSelectionWithRemarksAsPdfCommand.Execute();
                    break;
                case EShareType.SharePdfWithoutRemarks:
                    ViewModel.ShareSnapshotMultiSelectionWithoutRemarksAsPdfCommand.Execute();
                    break;
            }
        }

    }
}
