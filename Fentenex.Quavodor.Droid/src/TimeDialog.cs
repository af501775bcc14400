/*
 * Shows a dialog with two wheels for picking an hour and a minute, and returns a DateTime that
 * keeps the starting day. NewInstance stores the title, button label, colors, view model, starting
 * date and callback. OnCreateView then builds the wheels and a done group whose color follows its
 * activated state, and sets the wheels to the starting time. Each wheel change rebuilds
 * currentDate from both wheels. Tapping the done group, which is wired only between OnResume and
 * OnPause, passes currentDate to the callback and closes the dialog.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using Fentenex.Quavodor.Core.Helpers;

namespace Fentenex.Quavodor.Droid
{
   public class TimeDialog : MvxDialogFragment, IOnWheelChangedListener
   {
      // current date
      private DateTime currentDate;

      #region Constructors

      public delegate void DoneDelegate(DateTime date);

      #endregion
      private const int HoursMin = 0;
      private const int HoursMax = 23;
      private const int MinutesMin = 0;
      private const int MinutesMax = 59;

      // Count of visible items
      private const int VisibleItems = 3;
      /// <summary>
      /// The "00" pattern pads each value to two digits, so 7 shows as "07".
      /// </summary>
      private readonly Java.Text.NumberFormat doubleDigitFormat = new Java.Text.DecimalFormat("00");

      #region Variables

      private TextView btnDone;
      private DoneDelegate delDone;
      private ViewGroup grpDone;
      private string _lblTitle;
      private string _lblAccept;
      private Color _textColor;
      private Color _tintColor;

      private WheelView wdgWheelHour;

      private WheelView wdgWheelMinute;

      #endregion
      #region Static properties

      private int textSize;

      private int textHeight;

      #endregion

      #region Static Methods

      /// <summary>
      /// The values are assigned directly to fields of the new instance; none of them go through
      /// the fragment's argument bundle.
      /// </summary>
      public static TimeDialog NewInstance(string lblTitle, string lblAccept, MvxViewModel vm, DateTime date, DoneDelegate delDone, Color textColor, Color tintColor)
      {
         return new TimeDialog
                {
                   _lblTitle = lblTitle, _lblAccept = lblAccept,
                   ViewModel = vm,
                   currentDate = date,
                   delDone = delDone,
                   _textColor = textColor,
                   _tintColor = tintColor
                };
      }

      #endregion

      #region Events

      #endregion

      #region Methods

      public override void OnCreate(Bundle savedInstanceState)
      {
         base.OnCreate(savedInstanceState);
         textSize = 18;
         // Only the row height is converted from 40 dp to pixels; the text size of 18 goes to the
         // adapters as a plain number.
         textHeight = DroidUtils.DpToPx(Activity, 40);
      }

      public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
         Bundle savedInstanceState)
      {
         Cancelable = true;
         base.OnCreateView(inflater, container, savedInstanceState);

         // The standard title bar is removed because the inflated layout has its own title label.
         Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

         var view = this.BindingInflate(Resource.Layout.timewheels, null);
         view.FindViewById<TextView>(Resource.Id.lblTitle).Text = _lblTitle;
         // Both adapters start at 0, so a wheel's item index equals its value: index 14 on this
         // wheel means hour 14.
         wdgWheelHour = view.FindViewById<WheelView>(Resource.Id.hour);
         // how many to show
         wdgWheelHour.VisibleItems = VisibleItems;
         wdgWheelHour.CenterDrawable = CreateCenterDrawable();
         // Registering this dialog as the listener sends every wheel movement to OnChanged.
         wdgWheelHour.AddChangingListener(this);

         // hour
         var adapter = new NumericWheelAdapter(Activity, HoursMin, HoursMax, doubleDigitFormat, wdgWheelHour);
         adapter.TextColor = _textColor;
         adapter.TextSize = textSize;
         adapter.TextHeight = textHeight;
         wdgWheelHour.SetViewAdapter(adapter);

         wdgWheelMinute = view.FindViewById<WheelView>(Resource.Id.minute);
         // how many to show
         wdgWheelMinute.VisibleItems = VisibleItems;
         wdgWheelMinute.CenterDrawable = CreateCenterDrawable();
         wdgWheelMinute.AddChangingListener(this);
         // minute adapter
         var minuteAdapter = new NumericWheelAdapter(Activity, MinutesMin, MinutesMax, doubleDigitFormat, wdgWheelMinute);
         minuteAdapter.TextColor = _textColor;
         minuteAdapter.TextSize = textSize;
         minuteAdapter.TextHeight = textHeight;
         wdgWheelMinute.SetViewAdapter(minuteAdapter);

         grpDone = view.FindViewById<ViewGroup>(Resource.Id.grpButton);

         StateListDrawable doneBackground = new StateListDrawable();
         Color deactivatedColor = new Color(ContextCompat.GetColor(Context, Resource.Color.DeactivatedCapBtn));
         // A StateListDrawable uses the first state that matches, so the activated tint must be
         // added before the wildcard fallback; in the other order the deactivated color would
         // always win.
         doneBackground.AddState(new[] {Android.Resource.Attribute.StateActivated}, new ColorDrawable(_tintColor));
         doneBackground.AddState(StateSet.WildCard.ToArray(), new ColorDrawable(deactivatedColor));

         grpDone.Background = doneBackground;
         btnDone = view.FindViewById<TextView>(Resource.Id.btnDone);
         btnDone.Text = _lblAccept;

         // This runs after both adapters are attached, so items exist when the wheels are
         // positioned.
         InitDate();
         return view;
      }

      public override void OnResume()
      {
         Dialog.Window.SetLayout(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);
         Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

         SetStyle((int)DialogFragmentStyle.NoFrame, Resource.Style.DialogNoInputTransparentTheme);

         // Subscribing here and unsubscribing in OnPause keeps the handler attached exactly once
         // across pause and resume cycles.
         grpDone.Click += OnDone;

         base.OnResume();
      }

      public override void OnPause()
      {
         grpDone.Click -= OnDone;
         base.OnPause();
      }

      private void OnDone(object sender, EventArgs e)
      {
         // The callback receives the last date that was built successfully.
         delDone(currentDate);
         Dismiss();
      }

      public void OnChanged(WheelView wheel, int oldValue, int newValue)
      {
         // A report without a real value change skips the rebuild and leaves the button state as
         // it is.
         if (oldValue == newValue)
            return;
         // change the date
         try
         {
            // Year, month and day come from the previous value and seconds are set to zero; with
            // wheels at 8 and 30, a date of 10:15:42 becomes 08:30:00 on the same day.
            currentDate = new DateTime(currentDate.Year,
                                       currentDate.Month,
                                       currentDate.Day,
                                       wdgWheelHour.GetCurrentItem(),
                                       wdgWheelMinute.GetCurrentItem(),
                                       0);
         }
         catch (Exception)
         {
            // If the date can't be built, currentDate keeps its previous value, and the done group
            // is deactivated and disabled so it shows the fallback color and ignores taps.
            grpDone.Activated = false;
            grpDone.Enabled = false;
            return;
         }
         // A successful rebuild re-enables the done group and switches it back to the tint color.
         grpDone.Activated = true;
         grpDone.Enabled = true;
      }

      private void InitDate()
      {
         // For a starting time of 09:45 the hour wheel goes to index 9 and the minute wheel to
         // index 45.
         var hour = currentDate.Hour;
         var minute = currentDate.Minute;
         wdgWheelHour.SetCurrentItem(hour);
         wdgWheelMinute.SetCurrentItem(minute);
      }

      private Drawable CreateCenterDrawable()
      {
         // The first two layers of the selection drawable are cast to GradientDrawable, and each
         // gets a 2-pixel stroke in the tint color.
         var drawable = (LayerDrawable)Resources.GetDrawable(Resource.Drawable.timepickerm_holo_selection);
         ((GradientDrawable)drawable.GetDrawable(0)).SetStroke(2, _tintColor);
         ((GradientDrawable)drawable.GetDrawable(1)).SetStroke(2, _tintColor);
         return drawable;
      }

      #endregion
   }
}
