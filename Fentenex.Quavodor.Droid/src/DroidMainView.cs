/*
 * Hosts the main screen and the stream player's container, and lets CustomPresenter drive the
 * player. OnCreate inflates the layout, hides the container and hands this activity to
 * CustomPresenter through Initialize. After that the presenter resizes the player through
 * ChangeState and passes tab switches on to MainView. Picture-pick results come back through
 * OnActivityResult to PictureChooserTask.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Core.ViewPresentation;
using Fentenex.Quavodor.Droid.Services;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The activity for DroidMainViewModel: hosts MainView (mainContent), the screens opened over
    /// it (content_frame) and the stream player (playerContent), whose container it shows full
    /// screen, small or not at all for CustomPresenter.
    /// </summary>
    [Activity]
    [MvxActivityPresentation]
    public class DroidMainView : MvxAppCompatActivity<DroidMainViewModel>
    {
        /// <summary>
        /// Height of the small player in dp.
        /// </summary>
        private const int SmallPlayerHeight = 180;

        private FrameLayout _playerContent;

        /// <summary>
        /// Starts as Hidden to match the container, which OnCreate sets to Gone.
        /// </summary>
        public EPlayerState State { get; private set; } = EPlayerState.Hidden;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_main);

            _playerContent = FindViewById<FrameLayout>(Resource.Id.playerContent);
            _playerContent.Visibility = ViewStates.Gone;

            ((CustomPresenter)Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>()).Initialize(this);
        }

        /// <summary>
        /// Resizes or hides the player and tells the stream screens when it went full screen or
        /// small.
        /// </summary>
        public void ChangeState(EPlayerState state)
        {
            // Repeating the current state does nothing, so no duplicate minimize or maximize
            // message is sent.
            if (state == State)
            {
                return;
            }
            State = state;

            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            switch (state)
            {
                // Hiding publishes no message, so the stream screens are not told when the player
                // is hidden.
                case EPlayerState.Hidden:
                    _playerContent.Visibility = ViewStates.Gone;
                    break;
                case EPlayerState.Small:
                    // The height is edited in place on the existing layout parameters. It takes
                    // effect only through the RequestLayout call after the switch.
                    _playerContent.LayoutParameters.Height = DroidUtils.DpToPx(this, SmallPlayerHeight);
                    _playerContent.Visibility = ViewStates.Visible;
                    messenger.Publish(new PlayerMinimizeMessage(this));
                    break;
                case EPlayerState.FullScreen:
                    _playerContent.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
                    _playerContent.Visibility = ViewStates.Visible;
                    messenger.Publish(new PlayerMaximizeMessage(this));
                    break;
            }
            _playerContent.RequestLayout();
        }

        /// <summary>
        /// If mainContent holds no MainView, the hint is ignored.
        /// </summary>
        public void HandleSwitchToTabPresentationHint(SwitchToTabPresentationHint hint)
        {
            (SupportFragmentManager.FindFragmentById(Resource.Id.mainContent) as MainView)?.SwitchToTab(hint.Tab);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The result is forwarded only when the registered picker is a PictureChooserTask,
            // which completes its pending pick for the matching request code.
            base.OnActivityResult(requestCode, resultCode, data);

            (Mvx.IoCProvider.Resolve<IPictureChooserTask>() as PictureChooserTask)?.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
