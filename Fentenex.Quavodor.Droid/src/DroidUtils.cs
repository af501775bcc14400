/*
 * Small Android helpers that hide the soft keyboard, convert dp to pixels and parse HTML into
 * styled text.
 */
using System;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views.InputMethods;

namespace Fentenex.Quavodor.Droid
{
    public static class DroidUtils
    {
        public static void HideKeyboard(Activity activity)
        {
            var inputManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            // Falls back to the decor view when nothing has focus, so there is still a window
            // token to hide the keyboard from.
            var view = activity.CurrentFocus ?? activity.Window.DecorView;
            inputManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        public static int DpToPx(Context context, int dp)
        {
            // Rounds to the nearest pixel; for example, 10 dp at density 2.625 is 26.25, which
            // gives 26 px.
            return (int)Math.Round(dp * context.Resources.DisplayMetrics.Density);
        }

        public static ISpanned FromHtml(string html)
        {
            return Html.FromHtml(html, FromHtmlOptions.ModeLegacy);
        }
    }
}
