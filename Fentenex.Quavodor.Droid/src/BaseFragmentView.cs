/*
 * Base class for the app's MvvmCross fragments. It inflates the subclass's LayoutId with binding.
 * It tells the view model DidLoad(true) on create, DidAppear(true) on resume and DidAppear(false)
 * on pause. It also wraps the write-storage runtime permission: GetStoragePermissionAsync either
 * runs its callback at once or keeps it until OnRequestPermissionsResult brings the answer.
 */
using System;
using Android;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Fentenex.Quavodor.Core.ViewModels.Base;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Fragment base that inflates LayoutId through MvvmCross binding, reports load and visibility
    /// changes to the view model, and asks for the storage permission before storage work.
    /// </summary>
    public abstract class BaseFragmentView<TViewModel> : MvxFragment<TViewModel> where TViewModel : BaseViewModel
    {
        /// <summary>
        /// Marks the storage request so its result can be told apart from other permission results.
        /// </summary>
        private const int StoragePermissionRequestCode = 4202;
        /// <summary>
        /// Holds only one pending action; a second request made before the answer arrives replaces
        /// the first.
        /// </summary>
        private Action _onStoragePermissionGranted;

        protected TViewModel CurrentViewModel => ViewModel;
        protected abstract int LayoutId { get; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The null-conditional skips the notice when no view model is attached.
            ViewModel?.DidLoad(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The view from the base call is ignored. The bound layout, inflated with no parent,
            // becomes the fragment's view.
            return this.BindingInflate(LayoutId, null);
        }

        public override void OnResume()
        {
            base.OnResume();

            ViewModel?.DidAppear(true);
        }

        public override void OnPause()
        {
            base.OnPause();

            ViewModel?.DidAppear(false);
        }

        /// <summary>
        /// Runs the action now if storage may be written, or once the user grants it.
        /// </summary>
        protected void GetStoragePermissionAsync(Action onGranted)
        {
            if (Context.CheckSelfPermission(Manifest.Permission.WriteExternalStorage) == Permission.Granted)
            {
                onGranted();
                return;
            }
            _onStoragePermissionGranted = onGranted;
            RequestPermissions(new[] { Manifest.Permission.WriteExternalStorage }, StoragePermissionRequestCode);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == StoragePermissionRequestCode && PermissionUtil.VerifyPermissions(grantResults))
            {
                _onStoragePermissionGranted?.Invoke();
            }
            // Cleared whatever the result or request code, so a denied or unrelated answer drops
            // the pending action and it never runs later.
            _onStoragePermissionGranted = null;
        }
    }
}
