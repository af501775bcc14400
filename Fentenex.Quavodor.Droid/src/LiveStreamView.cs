/*
 * Hosts the live video stream in the player container, as a cached fragment that is kept across
 * configuration changes. While its view exists the window stays awake and GlobalState records the
 * player as showing. OnResume hands the SurfaceView to the view model to start playback, and
 * OnPause unloads the streaming pipeline. Toolbars and the maximize button follow the view model's
 * LiveStreamScreenState, and on tablets a gallery strip slides up and down.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewModels;
using MvvmCross;
namespace Fentenex.Quavodor.Droid {
	/// <summary>
	/// Placed in playerContent rather than mainContent and kept off the back stack.
	/// </summary>
	[MvxFragmentPresentation (
		typeof (DroidMainViewModel),
		Resource.Id.playerContent,
		AddToBackStack = false,
		IsCacheableFragment = true)]
    [Register ("fentenex.quavodor.droid.LiveStreamView")]
	public class LiveStreamView : BaseFragmentView <LiveStreamViewModel> {
        protected override int LayoutId => Resource.Layout.fragment_livestream;

        //Showing controls, hide controls, when to change to fullscreen
        View toolbarTop;
		View toolbarBottom;
		Button btnMinimize;
		ImageButton btnMaximize;
		TextView btnShowGallery;
		/// <summary>
		/// True while the tablet gallery is in view; it is set as soon as an animation starts, not
		/// when it ends.
		/// </summary>
		private bool isGalleryShown;
		private int animDuration;
		/// <summary>
		/// Distance in pixels that the gallery and the bottom toolbar move down to hide.
		/// </summary>
		private int galleryHeight;
		private FrameLayout tabletGalleryView;
		public EPlayerState CurrentState { get; private set; }
		SurfaceView surfaceView;

        /// <summary>
        /// The last state applied by UpdateViewForScreenState.
        /// </summary>
        public LiveStreamScreenStateEnum CurrentViewState { get; private set; }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			//Keep ScreenOn as long as this is active.
			Activity.Window.AddFlags (WindowManagerFlags.KeepScreenOn);

			var view = base.OnCreateView (inflater, container, savedInstanceState);
			surfaceView = view.FindViewById <SurfaceView> (Resource.Id.surfView);

			//Player is visible
			GlobalState.Instance.PlayerVisibility = PlayerVisibilityState.Showing;

			toolbarTop = view.FindViewById <View> (Resource.Id.viewToolbarTop);
			toolbarBottom = view.FindViewById <View> (Resource.Id.viewToolbarBottom);
			btnMaximize = view.FindViewById <ImageButton> (Resource.Id.btnMaximize);
			animDuration = Resources.GetInteger (Resource.Integer.anim_duration_medium);
			galleryHeight = Resources.GetDimensionPixelSize (Resource.Dimension.bottomcontent_fullscreen_height);
			
            // Tablets and landscape layouts have a minimize button
            if (DroidConstants.IsTablet || DroidConstants.IsLand)
            {
                btnMinimize = view.FindViewById<Button>(Resource.Id.btnMinimize);
                btnMinimize.Text = string.Empty;
            }

            // The gallery grid, its container and the toggle button exist only in the tablet
            // layout; the gallery starts hidden, with no animation.
            if (DroidConstants.IsTablet) {
				var layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
				var grid =  view.FindViewById <RecyclerView> (Resource.Id.grdDecks);
				grid.SetLayoutManager (layoutManager);
				tabletGalleryView = view.FindViewById <FrameLayout> (Resource.Id.bottomContentTablet);
				btnShowGallery = view.FindViewById <TextView> (Resource.Id.btnShowGallery);

				HideGallery (0);
			}

			// RetainInstance keeps this fragment object across configuration changes instead of
			// recreating it.
			RetainInstance = true;
			return view;
		}

		public override void OnDestroyView () {
			base.OnDestroyView ();
			// Undoes the two settings made in OnCreateView.
			Activity.Window.ClearFlags (WindowManagerFlags.KeepScreenOn);

			//Player is no longer visible
			GlobalState.Instance.PlayerVisibility = PlayerVisibilityState.Closed;
        }
		
        public override void OnResume () {
			base.OnResume ();
			// Playback restarts on every resume because OnPause unloads the pipeline. The screen
			// state is applied before subscribing, so changes made while paused still show.
			ViewModel.SetVideoViewAndPlay (surfaceView);
			UpdateViewForScreenState (ViewModel.LiveStreamScreenState);
			ViewModel.PropertyChanged += ViewModel_PropertyChanged;
			if (DroidConstants.IsTablet) {
				// Tablet-only handlers; btnMinimize is found on every tablet, because OnCreateView
				// looks it up for tablets and for landscape layouts.
				btnMinimize.Click += OnBtnMinimizeClick;
				btnShowGallery.Click += OnShowGalleryClick;
			}
		}

		public override void OnPause () {
			base.OnPause ();
			// Make sure to stop the player when closing
            if (Mvx.IoCProvider.CanResolve<IGstreamerService>())
                Mvx.IoCProvider.Resolve<IGstreamerService>().UnloadPipeline();
			ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
			if (DroidConstants.IsTablet) {
				btnShowGallery.Click -= OnShowGalleryClick;
				btnMinimize.Click -= OnBtnMinimizeClick;
			}
		}

		void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == nameof (ViewModel.LiveStreamScreenState)) {
				UpdateViewForScreenState (ViewModel.LiveStreamScreenState);
			}
		}

		void OnBtnMinimizeClick (object sender, EventArgs e) {
			CurrentViewModel.MinimizeCommand.Execute (null);
		}
		
        /// <summary>
        /// Toggles the gallery: hides it with the medium animation duration, or shows it.
        /// </summary>
        void OnShowGalleryClick (object sender, EventArgs e) {
			if (isGalleryShown) {
				HideGallery (animDuration);
			} else {
				ShowGallery ();
			}
		}

		/// <summary>
		/// Slides the gallery and the bottom toolbar down together by galleryHeight; a duration of
		/// 0, as used by OnCreateView and UpdateViewForScreenState, moves them at once.
		/// </summary>
		void HideGallery (int duration) {
			tabletGalleryView
				.Animate ()
				.TranslationY (galleryHeight)
				.SetDuration (duration)
				.Start ();
			toolbarBottom
				.Animate ()
				.TranslationY (galleryHeight)
				.SetDuration (duration)
				.Start ();
			isGalleryShown = false;
		}

		/// <summary>
		/// Returns both views to their laid-out position (translation 0) over the medium animation
		/// duration.
		/// </summary>
		void ShowGallery () {
			tabletGalleryView
				.Animate ()
				.TranslationY (0)
				.SetDuration (animDuration)
				.Start ();
			toolbarBottom
				.Animate ()
				.TranslationY (0)
				.SetDuration (animDuration)
				.Start ();
			isGalleryShown = true;
		}

		/// <summary>
		/// Maps each screen state to control visibility: Maximized hides all controls, Minimized
		/// shows only the maximize button, and either WithButtons state shows both toolbars. The
		/// two plain states also snap an open gallery shut, and any other value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		void UpdateViewForScreenState (LiveStreamScreenStateEnum state) {
            CurrentViewState = state;
			switch (state) {
				case LiveStreamScreenStateEnum.Maximized:
					if (isGalleryShown) {
						HideGallery (0);
					}
					toolbarTop.Visibility = ViewStates.Gone;
					toolbarBottom.Visibility = ViewStates.Gone;
					btnMaximize.Visibility = ViewStates.Gone;
					break;
				case LiveStreamScreenStateEnum.Minimized:
					if (isGalleryShown) {
						HideGallery (0);
					}
					toolbarTop.Visibility = ViewStates.Gone;
					toolbarBottom.Visibility = ViewStates.Gone;
					btnMaximize.Visibility = ViewStates.Visible;
					break;
				case LiveStreamScreenStateEnum.MaximizedWithButtons:
				case LiveStreamScreenStateEnum.MinimizedWithButtons:
					toolbarTop.Visibility = ViewStates.Visible;
					toolbarBottom.Visibility = ViewStates.Visible;
					btnMaximize.Visibility = ViewStates.Gone;
					break;
				default:
					throw new ArgumentOutOfRangeException (nameof (state));
			}
		}
	}
}
