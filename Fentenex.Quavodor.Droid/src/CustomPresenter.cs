/*
 * Customises MvvmCross navigation on Android so that opening and closing screens also drives the
 * video player owned by the main view. Before each activity or fragment is shown, the request's
 * presentation hints decide whether the player shrinks to small or is hidden.
 * `_shouldGoBackToLiveStream` records whether the player was full screen, so the player can be
 * maximised again after an activity closes or restored when it is shown. Certain edit and search
 * view models are turned into cancelable dialog fragments, and their show, close and style
 * decisions must use the same view-model tests. `Initialize` must be called with the main view
 * before player-related hints can act on the player.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Android.Support.V4.App;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Core.ViewModels.EditSnapshot;
using Fentenex.Quavodor.Core.ViewPresentation;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Android view presenter that adds player-state handling and dialog conversion on top of the
    /// AppCompat presenter.
    /// </summary>
    public class CustomPresenter : MvxAppCompatViewPresenter
    {
        /// <summary>
        /// Main view that owns the player and the tabs; it stays null until `Initialize` runs, and
        /// most uses guard it with the null-conditional operator.
        /// </summary>
        private DroidMainView _streamPresenter;
        /// <summary>
        /// True when a modal or form-sheet screen shrank a full-screen player; closing an activity
        /// or showing the player again then returns it to full screen.
        /// </summary>
        private bool _shouldGoBackToLiveStream;

        public CustomPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }

        /// <summary>
        /// Stores the main view that later hints and navigations will drive.
        /// </summary>
        public void Initialize(DroidMainView presenter)
        {
            _streamPresenter = presenter;
        }

        protected override async Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // Player state is adjusted before the base presenter starts the new activity, so the
            // player is already small or hidden when the screen appears.
            HandleViewModelRequest(request);
            return await base.ShowActivity(view, attribute, request);
        }

        protected override async Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            // The activity is closed first, and then the player is re-maximised if it was full
            // screen before the modal opened; `MaximizePlayer` also clears the flag.
            var result = await base.CloseActivity(viewModel, attribute);
            if (_shouldGoBackToLiveStream)
            {
                MaximizePlayer();
            }
            return result;
        }

        protected override async Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            HandleViewModelRequest(request);
            // Create-search-deck is a dialog only on tablets, while the two edit view models are
            // dialogs on every device; `CloseFragment` and `CreateFragment` repeat these tests, so
            // all three must change together.
            if ((DroidConstants.IsTablet && request.ViewModelType == typeof(CreateSearchDeckViewModel)) ||
                (request.ViewModelType == typeof(EditAnnotationViewModel) || request.ViewModelType == typeof(EditDeckInfoViewModel)))
            {
                // The fragment attribute is copied into a dialog attribute because the base dialog
                // API needs that type.
                var dialogAttribute = GetDialogAttribute(attribute);
                return await base.ShowDialogFragment(view, dialogAttribute, request);
            }

            return await base.ShowFragment(view, attribute, request);
        }

        protected override async Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            // Mirrors the test in `ShowFragment`, so a fragment shown as a dialog is also closed
            // through the dialog path.
            if ((DroidConstants.IsTablet && attribute.ViewModelType == typeof(CreateSearchDeckViewModel)) ||
                (attribute.ViewModelType == typeof(EditAnnotationViewModel) || attribute.ViewModelType == typeof(EditDeckInfoViewModel)))
            {
                var dialogAttribute = GetDialogAttribute(attribute);
                return await base.CloseFragmentDialog(viewModel, dialogAttribute);
            }

            return await base.CloseFragment(viewModel, attribute);
        }

        public override async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            // Switch main tab
            if (hint is SwitchToTabPresentationHint switchTab)
            {
                // The main view switches its own tab before the base presenter handles the hint.
                _streamPresenter.HandleSwitchToTabPresentationHint(switchTab);
                return await base.ChangePresentation(hint);
            }

            // Switch player
            else if (hint is HidePlayerPresentationHint)
            {
                // A player that is already closed stays closed, and any other visibility becomes
                // hidden.
                if (GlobalState.Instance.PlayerVisibility != PlayerVisibilityState.Closed)
                {
                    GlobalState.Instance.PlayerVisibility = PlayerVisibilityState.Hidden;
                }
                _streamPresenter?.ChangeState(EPlayerState.Hidden);
                return await base.ChangePresentation(hint);
            }
            else if (hint is ShowPlayerPresentationHint)
            {
                // Acts only if the player is currently hidden, and then restores full screen or
                // small from the remembered flag. Otherwise control falls through to the final
                // base call and the player is left as it is.
                if (_streamPresenter?.State == EPlayerState.Hidden)
                {
                    GlobalState.Instance.PlayerVisibility = PlayerVisibilityState.Showing;
                    // Restore player state
                    _streamPresenter?.ChangeState(_shouldGoBackToLiveStream ? EPlayerState.FullScreen : EPlayerState.Small);
                    return await base.ChangePresentation(hint);
                }
            }
            else if (hint is MinimizePlayerPresentationHint)
            {
                // Passing false means a later activity close will not re-maximise the player.
                MinimizePlayer(false);
                return await base.ChangePresentation(hint);
            }
            else if (hint is MaximizePlayerPresentationHint)
            {
                MaximizePlayer();
                return await base.ChangePresentation(hint);
            }

            // Hints this presenter does not recognise, and a show hint received while the player
            // is not hidden, go straight to the base presenter.
            return await base.ChangePresentation(hint);
        }

        /// <summary>
        /// Applies dialog styles after the base presenter creates the fragment; both branches cast,
        /// so those view models must be backed by DialogFragment types.
        /// </summary>
        protected override IMvxFragmentView CreateFragment(MvxBasePresentationAttribute attribute, string fragmentName)
        {
            var fragment = base.CreateFragment(attribute, fragmentName);
            // The live-stream overlay always gets the transparent dialog style, whatever the
            // device.
            if (attribute.ViewModelType == typeof(LiveStreamOverlayViewModel))
            {
                ((DialogFragment)fragment).SetStyle(DialogFragment.StyleNormal, Resource.Style.TransparentDialog);
            }
            else if (DroidConstants.IsTablet && (attribute.ViewModelType == typeof(CreateSearchDeckViewModel) ||
                attribute.ViewModelType == typeof(EditAnnotationViewModel) || attribute.ViewModelType == typeof(EditDeckInfoViewModel)))
            {
                ((DialogFragment)fragment).SetStyle(DialogFragment.StyleNormal, Resource.Style.FullWidthDialog);
            }
            return fragment;
        }

        /// <summary>
        /// Shrinks the player and records whether closing the next activity should bring it back to
        /// full screen.
        /// </summary>
        private void MinimizePlayer(bool goBackToLiveStream)
        {
            _streamPresenter?.ChangeState(EPlayerState.Small);
            _shouldGoBackToLiveStream = goBackToLiveStream;
        }

        /// <summary>
        /// Enlarges the player and clears the flag, so a later activity close does not maximise it
        /// again.
        /// </summary>
        private void MaximizePlayer()
        {
            _streamPresenter?.ChangeState(EPlayerState.FullScreen);
            _shouldGoBackToLiveStream = false;
        }

        /// <summary>
        /// Turns a navigation request's presentation hints into player changes.
        /// </summary>
        private void HandleViewModelRequest(MvxViewModelRequest request)
        {
            var isPresentedModally = PresentationHints.IsPresentedModally(request);
            var isPresentedFormSheet = PresentationHints.IsPresentedFormSheet(request);
            var shouldSendLivestreamToBackground = PresentationHints.ShouldSendPlayerToBackground(request);

            // Any navigation that is not a form sheet forgets an earlier request to return to full
            // screen.
            if (!isPresentedFormSheet)
            {
                _shouldGoBackToLiveStream = false;
            }
            // Example: with the player full screen, a modal request sets the flag to true and
            // makes the player small. When that activity closes, `CloseActivity` makes the player
            // full screen again.
            if (isPresentedModally || isPresentedFormSheet)
            {
                MinimizePlayer(_streamPresenter?.State == EPlayerState.FullScreen);
            }

            // Hiding runs after minimising, so the flag still holds the earlier full-screen state
            // when the player is later shown again.
            if (shouldSendLivestreamToBackground)
            {
                _streamPresenter?.ChangeState(EPlayerState.Hidden);
            }

        }

        /// <summary>
        /// Builds a cancelable dialog attribute that is never added to the back stack and copies
        /// every other presentation setting from the fragment attribute.
        /// </summary>
        private static MvxDialogFragmentPresentationAttribute GetDialogAttribute(MvxFragmentPresentationAttribute attribute)
        {
            return new MvxDialogFragmentPresentationAttribute
            {
                Cancelable = true,
                ActivityHostViewModelType = attribute.ActivityHostViewModelType,
                AddToBackStack = false,
                ViewType = attribute.ViewType,
                FragmentHostViewType = attribute.FragmentHostViewType,
                EnterAnimation = attribute.EnterAnimation,
                ExitAnimation = attribute.ExitAnimation,
                FragmentContentId = attribute.FragmentContentId,
                IsCacheableFragment = attribute.IsCacheableFragment,
                PopBackStackImmediateFlag = attribute.PopBackStackImmediateFlag,
                PopBackStackImmediateName = attribute.PopBackStackImmediateName,
                PopEnterAnimation = attribute.PopEnterAnimation,
                PopExitAnimation = attribute.PopExitAnimation,
                Tag = attribute.Tag,
                TransitionStyle = attribute.TransitionStyle,
                ViewModelType = attribute.ViewModelType
            };
        }
    }
}
