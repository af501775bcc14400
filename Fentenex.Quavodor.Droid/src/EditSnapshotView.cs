/*
 * Shows one slide snapshot in a SkiaSharp view inside a pinch-zoom gesture frame, with two pop-up
 * pickers for pen colour and line thickness and a bubble popover for annotation details.
 * OnCreateView finds the views, binds the Skia controller to the view model, lays out the pickers
 * by device type and orientation, and inflates the popover once. OnResume attaches the click,
 * property-change and messenger handlers and OnPause removes them, so they are live only while the
 * fragment is in the foreground. Selection changes in the view model move the highlight
 * decorations and close the open picker. A ShowAnnotationDetailMessage positions and shows the
 * popover, or dismisses it.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.ViewModels;
using SkiaSharp;
using SkiaSharp.Views.Android;
using Android.Graphics;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Android.Graphics.Drawables;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.Visibility;

namespace Fentenex.Quavodor.Droid {
	// UI to view and edit selected slide from a deck.
	// 'MvxFragmentPresentation' configures this View (Android) to be opened within certain ViewModel (Core).
	[MvxFragmentPresentation (
        typeof (DroidMainViewModel), 
        Resource.Id.mainContent,
        AddToBackStack = true)]
	[Register ("fentenex.quavodor.droid.EditSnapshotView")]
    public class EditSnapshotView : BaseFragmentView <EditSnapshotViewModel> {
        protected override int LayoutId => Resource.Layout.fragment_editsnapshot;
        
        NativeSkiaView _skiaView;
        View _btnColorPicker;
        MvxRecyclerView _grpColors;
        /// <summary>
        /// Draws the marker on the selected colour; its SelectedIndex is kept in step with
        /// ViewModel.SelectedColor in OnCreateView and ViewModel_PropertyChanged.
        /// </summary>
        SelectionItemDecoration _colorDecoration;
        View _btnThicknessPicker;
        MvxRecyclerView _grpLines;
        SelectionItemDecoration _lineDecoration;
        /// <summary>
        /// Messenger subscription for annotation popover messages; non-null only between OnResume
        /// and OnPause.
        /// </summary>
        MvxSubscriptionToken _annotationToken;
        /// <summary>
        /// Popover window and its bubble content are created once in OnCreateView and reused for
        /// every annotation; the two sizes are read from dimension resources and used only for
        /// placement.
        /// </summary>
        PopupWindow _annotationPopupWindow;
        BubbleLayout _annotationPopupLayout;
        int _annotationPopupWidth;
        int _annotationPopupHeight;
        TextView _annotationTitle;
        TextView _annotationContent;
        TextView _annotationEdit;
        TextView _annotationSetDate;
        View _annotationDelete;
        Com.Zalderen.Gestures.Views.GestureFrameLayout _grpSkia;

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            var view = base.OnCreateView (inflater, container, savedInstanceState);
            _skiaView = view.FindViewById <NativeSkiaView> (Resource.Id.snapshotVw);
            // The Skia view asks for its size through this callback, and UpdateSkiaSize writes
            // that size into its layout parameters.
            _skiaView.UpdateDesiredSize = UpdateSkiaSize;
            var set = this.CreateBindingSet<EditSnapshotView, EditSnapshotViewModel>();
            // Binds the native view's Controller to the view model's SkiaView, so the view model
            // supplies the controller this view displays.
            set.Bind(_skiaView).For(v => v.Controller).To(vm => vm.SkiaView);
            set.Apply();
            _grpSkia = view.FindViewById<Com.Zalderen.Gestures.Views.GestureFrameLayout > (Resource.Id.grpSkia);
            // The gesture frame around the Skia view allows a small overscroll on both axes and
            // caps zoom at 4.
            _grpSkia.Controller.Settings.SetOverscrollDistance (44, 44);
            _grpSkia.Controller.Settings.SetMaxZoom (4);

            // Initialize menus for colours and line thickness. Mostly square or circular dots that acts as the colour.
            _btnColorPicker = view.FindViewById <View> (Resource.Id.btnColorPicker);
            _grpColors = view.FindViewById <MvxRecyclerView> (Resource.Id.grpColors);
            _btnThicknessPicker = view.FindViewById <View> (Resource.Id.btnThicknessPicker);
            _grpLines = view.FindViewById <MvxRecyclerView> (Resource.Id.grpLines);

            var colorsLayoutManager = new LinearLayoutManager (Context);
            DividerItemDecoration colorsDecoration = null;

            var linesLayoutManager = new LinearLayoutManager (Context);
            DividerItemDecoration linesDecoration = null;

            // Check device type and orientation.
            if (!DroidConstants.IsTablet && DroidConstants.IsLand) {
                colorsLayoutManager.Orientation = LinearLayoutManager.Vertical;
                colorsDecoration = new DividerItemDecoration (Context, Resource.Drawable.horizontal_divider);
                linesLayoutManager.Orientation = LinearLayoutManager.Vertical;
                linesDecoration = new DividerItemDecoration (Context, Resource.Drawable.horizontal_divider_half, false, true);
            } else if (DroidConstants.IsTablet) {
                colorsLayoutManager.Orientation = LinearLayoutManager.Horizontal;
                colorsLayoutManager.StackFromEnd = true;
                colorsDecoration = new DividerItemDecoration (Context, Resource.Drawable.vertical_divider);
                linesLayoutManager.Orientation = LinearLayoutManager.Horizontal;
                linesLayoutManager.StackFromEnd = true;
                linesDecoration = new DividerItemDecoration (Context, Resource.Drawable.vertical_divider_half, true, false);
            } else {
                colorsLayoutManager.Orientation = LinearLayoutManager.Horizontal;
                colorsDecoration = new DividerItemDecoration (Context, Resource.Drawable.vertical_divider);
                linesLayoutManager.Orientation = LinearLayoutManager.Horizontal;
                linesDecoration = new DividerItemDecoration (Context, Resource.Drawable.vertical_divider_half, false, true);
            }

            //Set Layoutmanager
            _grpColors.SetLayoutManager (colorsLayoutManager);
            // RecyclerView draws decorations in the order they are added, so the selection marker
            // is drawn after the dividers.
            _grpColors.AddItemDecoration (colorsDecoration);
            _colorDecoration = new SelectionItemDecoration (Context, Resource.Drawable.circle);
            // IndexOf gives the list position of the current colour, e.g. 2 when it is the third
            // entry, or -1 when it is not in Colors.
            _colorDecoration.SelectedIndex = ViewModel.Colors.IndexOf (ViewModel.SelectedColor);
            _grpColors.AddItemDecoration (_colorDecoration);

            _grpLines.SetLayoutManager (linesLayoutManager);
            _grpLines.AddItemDecoration (linesDecoration);
            _lineDecoration = new SelectionItemDecoration (Context, Resource.Drawable.circle_outline);
            _lineDecoration.SelectedIndex = ViewModel.LineThicknessList.IndexOf (ViewModel.SelectedLineThickness);
            // The thickness marker is a circle outline set to the right with 4 dp, converted to
            // pixels, as padding; the colour marker sets neither.
            _lineDecoration.Gravity = SelectionGravity.Right;
            _lineDecoration.GravityPadding = DroidUtils.DpToPx (Context, 4);
            _grpLines.AddItemDecoration (_lineDecoration);

            // Initialize popover for annotation.
            _annotationPopupLayout = (BubbleLayout) LayoutInflater.From (Context).Inflate (Resource.Layout.popup_annotation, null);
            // Pixel sizes of the popover, used by ShowAnnotationPopover to centre it on the touch
            // point and to test whether it fits.
            _annotationPopupWidth = Resources.GetDimensionPixelSize (Resource.Dimension.annotation_popup_width);
            _annotationPopupHeight = Resources.GetDimensionPixelSize (Resource.Dimension.annotation_popup_height);
            _annotationTitle = _annotationPopupLayout.FindViewById <TextView> (Resource.Id.poptxtTitle);
            _annotationContent = _annotationPopupLayout.FindViewById <TextView> (Resource.Id.poptxtContent);
            _annotationEdit = _annotationPopupLayout.FindViewById <TextView> (Resource.Id.popbtnEdit);
            _annotationDelete = _annotationPopupLayout.FindViewById <View> (Resource.Id.popbtnDelete);
            _annotationPopupWindow = BubblePopupHelper.Create (Context, _annotationPopupLayout);
            _annotationSetDate = _annotationPopupLayout.FindViewById <TextView> (Resource.Id.poptxtSetDate);
            // The edit label and due date get initial values here; the due date is refreshed each
            // time the popover is shown.
            _annotationEdit.Text = ViewModel.TxtEdit;
            _annotationSetDate.Text = ViewModel.SelectedAnnotationDueDate;

            return view;
        }

		// Register when entering fragment.
		public override void OnResume () {
			base.OnResume ();
            // Every handler attached here is removed in OnPause, so repeated resume/pause cycles
            // never stack duplicate handlers.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            _btnColorPicker.Click += BtnColorPicker_Click;
            _btnThicknessPicker.Click += BtnThicknessPicker_Click;
            _annotationEdit.Click += AnnotationEdit_Click;
            _annotationDelete.Click += AnnotationDelete_Click;
            // The ?? keeps an existing token. The token has to be held in a field because the
            // MvvmCross messenger references subscribers weakly by default. SubscribeOnMainThread
            // delivers on the UI thread, where the popover views can be changed.
            _annotationToken = _annotationToken ?? Mvx.IoCProvider.Resolve<IMvxMessenger> ().SubscribeOnMainThread <ShowAnnotationDetailMessage>(ShowAnnotationPopover);
		}

        //Unregister when entering other page/ view.
        public override void OnPause () {
            base.OnPause ();
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            _btnColorPicker.Click -= BtnColorPicker_Click;
            _btnThicknessPicker.Click -= BtnThicknessPicker_Click;
            _annotationEdit.Click -= AnnotationEdit_Click;
            _annotationDelete.Click -= AnnotationDelete_Click;
            // Disposing the token ends the subscription; clearing it lets the next OnResume
            // subscribe again.
            _annotationToken?.Dispose ();
            _annotationToken = null;
        }

        // The popover belongs to this view, so it goes with it.
        public override void OnDestroyView () {
            base.OnDestroyView ();
            _annotationPopupWindow.Dismiss ();
        }

        //Resize skia.
        void UpdateSkiaSize (SKSize size) {
            // The layout size comes from the SKSize the Skia view requests; the floats are
            // truncated, so 640.8 × 480.5 becomes 640 × 480. Reassigning LayoutParameters makes
            // Android lay out the view again.
            var parameters = _skiaView.LayoutParameters;
            parameters.Width = (int) size.Width;
            parameters.Height = (int) size.Height;
            _skiaView.LayoutParameters = parameters;
        }

        /// <summary>
        /// The colour and thickness pickers exclude each other: opening one always hides the other,
        /// and a second tap on the same button closes it.
        /// </summary>
        void BtnColorPicker_Click (object sender, EventArgs e) {
            _grpLines.Visibility = ViewStates.Gone;
            if (_grpColors.Visibility == ViewStates.Visible) {
                _grpColors.Visibility = ViewStates.Gone;
            } else {
                _grpColors.Visibility = ViewStates.Visible;
            }
        }

        void BtnThicknessPicker_Click (object sender, EventArgs e) {
            _grpColors.Visibility = ViewStates.Gone;
            if (_grpLines.Visibility == ViewStates.Visible) {
                _grpLines.Visibility = ViewStates.Gone;
            } else {
                _grpLines.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Keeps the UI in step with the view model. A new colour or thickness moves the marker,
        /// redraws the decorations and closes that picker; a zoom change turns gestures on or off.
        /// </summary>
        void ViewModel_PropertyChanged (object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == nameof (ViewModel.SelectedColor)) {
                _colorDecoration.SelectedIndex = ViewModel.Colors.IndexOf (ViewModel.SelectedColor);
                // InvalidateItemDecorations makes the list redraw its decorations with the new
                // index.
                _grpColors.InvalidateItemDecorations ();
                _grpColors.Visibility = ViewStates.Gone;
            } else if (e.PropertyName == nameof (ViewModel.SelectedLineThickness)) {
                _lineDecoration.SelectedIndex = ViewModel.LineThicknessList.IndexOf (ViewModel.SelectedLineThickness);
                _grpLines.InvalidateItemDecorations ();
                _grpLines.Visibility = ViewStates.Gone;
            } else if (e.PropertyName == nameof (ViewModel.IsZoomEnabled)) {
                // Guarded by IsGesturesEnabled, so EnableGestures or DisableGestures is called
                // only when the setting actually changes.
                if (ViewModel.IsZoomEnabled && !_grpSkia.Controller.Settings.IsGesturesEnabled) {
                    _grpSkia.Controller.Settings.EnableGestures ();
                } else if (!ViewModel.IsZoomEnabled && _grpSkia.Controller.Settings.IsGesturesEnabled) {
                    _grpSkia.Controller.Settings.DisableGestures ();
                }
            }
        }

        /// <summary>
        /// A null message, no selected annotation, or Show false dismisses the popover. Otherwise
        /// the text is filled in and the bubble is placed next to the touched point, which arrives
        /// in Skia-view coordinates.
        /// </summary>
        void ShowAnnotationPopover (ShowAnnotationDetailMessage message) {
            if ((message == null) || (ViewModel.SelectedAnnotation == null) || !message.Show) {
                _annotationPopupWindow.Dismiss ();
                return;
            }
            _annotationTitle.Text = ViewModel.TxtComment;
            _annotationContent.Text = ViewModel.SelectedAnnotation.Content;
            // The due-date line is hidden when there is no due date, so the bubble does not keep
            // the previous annotation's value.
            if (ViewModel.SelectedAnnotationDueDate == null) {
                _annotationSetDate.Visibility = ViewStates.Gone;
            } else {
                _annotationSetDate.Visibility = ViewStates.Visible;
                _annotationSetDate.Text = ViewModel.SelectedAnnotationDueDate;
            }
            // Window positions of the Skia view and the fragment root: the first converts the
            // touch point to window coordinates, the second offsets the result.
            var skiaLoc = new int[2];
            _skiaView.GetLocationInWindow(skiaLoc);
            var root = View;
            var rootLoc = new int[2];
            root.GetLocationInWindow (rootLoc);

            // Touch point in window coordinates. Example: a message at (150, 300) with the Skia
            // view at (30, 60) gives x = 180, y = 360. fitX and fitY test whether a popover
            // centred there stays inside the root; with a 200 × 100 popover and a 1000 × 800 root,
            // 80..280 and 310..410 both fit.
            int x = (int) message.X + skiaLoc [0];
            int y = (int) message.Y + skiaLoc [1];
            int halfWidth = _annotationPopupWidth / 2;
            int halfHeight = _annotationPopupHeight / 2;
            bool fitX = x - halfWidth >= 0 && x + halfWidth <= root.Width;
            bool fitY = y - halfHeight >= 0 && y + halfHeight <= root.Height;
            // Gap between the arrow tip and the touched point, scaled by
            // GlobalState.Instance.Scale; at scale 2 it is 40 pixels.
            int margin = (int) (20 * GlobalState.Instance.Scale);

            // When the popover fits horizontally it is centred over the point. It goes above the
            // point with the arrow at the bottom when there is room: 360 − 100 ≥ 0, so y = 360 −
            // 100 − 40 = 220. Otherwise it goes below with the arrow at the top, and y stays at
            // the point. Either way x becomes 180 − 100 = 80, with the arrow in the middle of the
            // bubble.
            if (fitX) {
                if (y - _annotationPopupHeight >= 0) {
                    _annotationPopupLayout.SetArrowDirection (EArrowDirection.Bottom);
                    y = y - _annotationPopupHeight - margin;
                } else {
					_annotationPopupLayout.SetArrowDirection (EArrowDirection.Top);
                }

                x = x - halfWidth;
                _annotationPopupLayout.SetArrowPosition (halfWidth);
            } else {
                // Otherwise it goes beside the point. A point in the right half puts it on the
                // left with the arrow on the right: x = 950 gives 950 − 200 − 40 = 710. A point in
                // the left half puts it to the right, at x + margin, with the arrow on the left.
                if (x >= root.Width / 2) {
                    _annotationPopupLayout.SetArrowDirection (EArrowDirection.Right);
                    x = x - _annotationPopupWidth - margin;
                } else {
					_annotationPopupLayout.SetArrowDirection (EArrowDirection.Left);
                    x = x + margin;
                }

                // Vertically it is centred on the point when that fits: y = 360 gives 310, with
                // the arrow at 50.
                if (fitY) {
                    y = y - halfHeight;
					_annotationPopupLayout.SetArrowPosition (halfHeight);
                } else {
                    // Arrow tries to point to top/ bottom bar
                    if (y <= _annotationPopupHeight) {
						_annotationPopupLayout.SetArrowPosition (y);
                        y = y + margin;
                    } else {
						_annotationPopupLayout.SetArrowPosition (_annotationPopupHeight - (root.Height - y));
						y = y - margin;
                    }
                }
            }

            // Coordinates left of or above the root's window origin are shifted by that origin;
            // values at or beyond it are left as they are.
            if (x < rootLoc[0]) {
                x += rootLoc[0];
            }
            if (y < rootLoc[1]) {
                y += rootLoc[1];
            }

            // With NoGravity, x and y are the popover's top-left corner in the window; the Skia
            // view only supplies the window token.
            _annotationPopupWindow.ShowAtLocation (_skiaView, GravityFlags.NoGravity, x, y);
        }

        /// <summary>
        /// Both popover buttons just run a view-model command with no parameter; they do not
        /// dismiss the popover themselves.
        /// </summary>
        void AnnotationEdit_Click (object sender, EventArgs e) {
            ViewModel.EditAnnotationCommand.Execute (null);
        }

		void AnnotationDelete_Click (object sender, EventArgs e) {
			ViewModel.DeleteAnnotationCommand.Execute (null);
		}
    }
}
